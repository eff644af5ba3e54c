using UnityEngine;
using System.Collections;

/// <summary>
/// Motor for a character on flat ground: each frame it turns to face desiredFacingDirection on the
/// horizontal (a zero direction leaves it as it is) and moves along desiredMovementDirection taken
/// in its own facing, at speed. jump() throws it up under gravity until it lands back at the
/// height it left.
/// </summary>
public class NormalCharacterMotor : CharacterMotor {
	public float speed = 4f;
	public float jumpSpeed = 4f;
	public float gravity = 10f;

	private Vector3 velocity;
	private float groundHeight;

	public void jump() {
		groundHeight = transform.position.y;
		velocity.y = jumpSpeed;
		jumping = true;
		grounded = false;
	}

	public void RestartVelocity() {
		velocity = Vector3.zero;
	}

	private void Update () {
		if(desiredFacingDirection.x != 0 || desiredFacingDirection.z != 0) {
			float half = Mathf.Atan2(desiredFacingDirection.x, desiredFacingDirection.z)*0.5f;
			transform.rotation = new Quaternion(0, Mathf.Sin(half), 0, Mathf.Cos(half));
		}
		
		// The facing is a turn about the vertical axis: sin and cos of its angle from the rotation.
		Quaternion q = transform.rotation;
		float sin = 2f*q.y*q.w;
		float cos = 1f - 2f*q.y*q.y;
		velocity.x = (desiredMovementDirection.x*cos + desiredMovementDirection.z*sin)*speed;
		velocity.z = (desiredMovementDirection.z*cos - desiredMovementDirection.x*sin)*speed;
		
		if(jumping) {
			velocity.y -= gravity*Time.deltaTime;
		}
		transform.position += velocity*Time.deltaTime;
		
		if(jumping && transform.position.y <= groundHeight) {
			Vector3 position = transform.position;
			position.y = groundHeight;
			transform.position = position;
			velocity.y = 0;
			jumping = false;
		}
		grounded = !jumping;
	}
}
