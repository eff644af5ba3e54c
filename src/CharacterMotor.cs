using UnityEngine;
using System.Collections;

/// <summary>
/// What a character wants this frame (where to go and where to face) and what it is doing; a
/// concrete motor such as NormalCharacterMotor carries it out.
/// </summary>
public abstract class CharacterMotor : MonoBehaviour {
	public Vector3 desiredMovementDirection;
	public Vector3 desiredFacingDirection;
	public bool jumping;
	public bool grounded;
}
