/*
 * Drives the character motor through the engine's simulated clock: each test builds a fresh motor,
 * sets its inputs or jumps, runs time and checks the transform and state flags.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules the horse's course rests on: the motor's facing, movement and jump.</summary>
public class MotorTests
{
	private static NormalCharacterMotor Motor(Vector3 position)
	{
		Engine.Reset();
		GameObject horse = new GameObject("horse");
		horse.transform.position = position;
		NormalCharacterMotor motor = horse.AddComponent<NormalCharacterMotor>();
		Engine.Frame();
		return motor;
	}

	[Fact]
	public void FacesTheDesiredDirectionAndMovesInItsOwnFacing()
	{
		NormalCharacterMotor motor = Motor(Vector3.zero);
		motor.desiredFacingDirection = new Vector3(2, 0, 0);
		motor.desiredMovementDirection = Vector3.forward;
		Engine.Run(1);
		// Facing +x is a 90° yaw, whose quaternion y is sin 45° ≈ 0.7071; forward in that facing
		// is +x, so one second moves x to speed.
		Assert.Equal(0.7071f, motor.transform.rotation.y, 3);
		Assert.Equal(motor.speed, motor.transform.position.x, 3);
		Assert.Equal(0, motor.transform.position.z, 3);

		// A zero facing keeps the turn it has.
		motor.desiredFacingDirection = Vector3.zero;
		Engine.Run(1);
		Assert.Equal(0.7071f, motor.transform.rotation.y, 3);
		// Movement keeps following the held facing, so x reaches 2 × speed after the second
		// second.
		Assert.Equal(2 * motor.speed, motor.transform.position.x, 3);
	}

	[Fact]
	public void JumpLandsBackAtTheHeightItLeft()
	{
		NormalCharacterMotor motor = Motor(new Vector3(0, 0.5f, 0));
		Assert.True(motor.grounded);
		motor.jump();
		Engine.Run(0.3f);
		Assert.True(motor.jumping);
		Assert.False(motor.grounded);
		Assert.True(motor.transform.position.y > 1f);
		Engine.Run(1);
		Assert.False(motor.jumping);
		Assert.True(motor.grounded);
		// Five decimals require landing at the starting 0.5 almost exactly.
		Assert.Equal(0.5f, motor.transform.position.y, 5);
	}
}
