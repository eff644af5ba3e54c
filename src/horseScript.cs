/*
 * Moves a horse through a ride loop, a return home and an exit, each a small state machine
 * advanced from Update. Under motor control, when the horse comes within 1.8 units of
 * targetPosition, horseState picks whether Update calls runHorse, goHomeAgain or goToTheHell.
 * phase, homePhase and hellPhase count each routine's steps, and each call sets the next target.
 * controllState chooses between steering through the CharacterMotor and Update's own fixed-step
 * walk home. restart returns every counter and the pose to their start values.
 */
using UnityEngine;
using System.Collections;
public class horseScript : MonoBehaviour {
	
	private enum Phase{ NONE, PHASE_1, PHASE_2, PHASE_3, PHASE_4, PHASE_5, PHASE_6, PHASE_7, PHASE_8, PHASE_9};
	private enum ControllState{ MOTOR, MANUAL};
	private enum HorseState{ WAIT, GO_HOME, READY_FOR_RIDE, RIDE, HAPPY, JUMP, GO_TO_HELL};
	
	private Vector3 targetPosition;
	
	private Vector3 directionVector;
	
	private Camera mainCamera;
	
	/// <summary>
	/// Largest distance MoveTowards shifts the horse in each MOTOR-mode Update; since it is per
	/// frame, the resulting speed depends on frame rate.
	/// </summary>
	public float smooth = 0.0005f;
	/// <summary>
	/// Scales the ride waypoints: with 10, PHASE_1 sets the target to (-8, m_y, -10).
	/// </summary>
	private float m_distance = 10f;
	
	private ControllState controllState;
	
	private CharacterMotor motor;
	
	private Phase phase;
	private Phase homePhase;
	private Phase hellPhase;
	
	private HorseState horseState;
	
	public cowboyScript m_CowboyScript;
	
	public Vector3 m_homeDirection;
	
	public Vector3 m_homePosition;
	
	public float m_y = 0;
	
	/// <summary>
	/// Pose where the horse stopped at the home point, recorded when it becomes ready to ride;
	/// goHomeAgain snaps back to it before the cowboy dismounts.
	/// </summary>
	private Vector3 initPosition;
	private Quaternion initRotation;
	
	private Vector3 startPosition;
	private Quaternion startRotation;
	
	private AudioSource m_HorseAudioSource;
	public AudioClip m_HorseOnBackLegsClip;
	public AudioClip m_RunClip;
	public AudioClip m_JumpClip;
	
	/// <summary>
	/// unblock is false while the horse rears, so Update doesn't crossfade run or jump over that
	/// clip. stopBackLegs tells a pending onBackLegs not to resume the ride.
	/// </summary>
	private bool unblock;
	private bool stopBackLegs;

	private void Start () {
		m_HorseAudioSource = gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
		
		unblock = true;
		stopBackLegs = false;
		
		targetPosition = transform.position;
		controllState = ControllState.MANUAL;
		horseState = HorseState.WAIT;
		phase = Phase.NONE;
		homePhase = Phase.NONE;
		hellPhase = Phase.NONE;
		
		startPosition = transform.position;
		startRotation = transform.rotation;

		motor = gameObject.GetComponent(typeof(CharacterMotor)) as CharacterMotor;
		if(motor == null) {
			Debug.Log("Motor is null!!");
		}
	}
	
	private IEnumerator jump() {
		yield return new WaitForSeconds(0.6f);
		(motor as NormalCharacterMotor).jump();
	}
	
	private IEnumerator onBackLegs() {
		unblock = false;
		stopBackLegs = false;
		
		controllState = ControllState.MANUAL;
		motor.desiredMovementDirection = Vector3.zero;
		
		
		m_HorseAudioSource.clip = m_HorseOnBackLegsClip;
		m_HorseAudioSource.loop = false;
		m_HorseAudioSource.Play();
		animation.CrossFade("on back legs");
		
		m_CowboyScript.OnBackLegs();

        
		// If goHomeAgain ran during these 3 s, the ride isn't resumed and unblock stays false
		// until restart.
		yield return new WaitForSeconds(3);
		
		
		if(!stopBackLegs) {
			unblock = true;
			
			animation.PlayQueued("stay");
			
			m_CowboyScript.Riding();
			
			phase = Phase.PHASE_1;
			controllState = ControllState.MOTOR;
			
			
		}
		
	}
	
	public void runHorse() {
		switch(phase) {
			case Phase.PHASE_1:
				targetPosition.Set(-m_distance*0.8f, m_y, -m_distance);
				phase = Phase.PHASE_2;
				break;
				
			case Phase.PHASE_2:
				targetPosition.Set(-m_distance*0.4f, m_y, m_distance*0.4f);
				phase = Phase.PHASE_3;
				break;
				
			case Phase.PHASE_3:
				targetPosition.Set(m_distance, m_y, m_distance*0.4f);
				phase = Phase.PHASE_4;
				break;
				
			case Phase.PHASE_4:
				targetPosition.Set(m_distance*1.3f, m_y, -m_distance*1.3f);
				phase = Phase.PHASE_5;
				break;
				
			// Repeats the PHASE_2 and PHASE_3 waypoints, this time with a jump 0.6 s into the leg.
			case Phase.PHASE_5:
				targetPosition.Set(-m_distance*0.4f, m_y, m_distance*0.4f);
				phase = Phase.PHASE_6;
				StartCoroutine(jump());
				break;
				
			case Phase.PHASE_6:
				targetPosition.Set(m_distance, m_y, m_distance*0.4f);
				phase = Phase.PHASE_7;
				break;
				
			case Phase.PHASE_7:
				targetPosition.Set(m_distance, m_y, -m_distance);
				phase = Phase.PHASE_8;
				break;
				
			case Phase.PHASE_8:
				phase = Phase.PHASE_9;
				StartCoroutine(onBackLegs());
				return;
			case Phase.PHASE_9:
				transform.position = targetPosition;
				break;
		}
		
		// Any call but PHASE_8 switches to MOTOR; PHASE_8 keeps the MANUAL that onBackLegs sets.
		controllState = ControllState.MOTOR;
	}
	
	public void goHomeAgain() {
		
		// Each call advances one step, and MOTOR-mode Update makes the next call on reaching the
		// target. After PHASE_2, homePhase is PHASE_3, which has no case, so later calls do
		// nothing until restart.
		switch(homePhase) {
			case Phase.NONE:
				
				stopBackLegs = true;
				controllState = ControllState.MOTOR;
				
				targetPosition.Set(m_distance, m_y, 0);
				
				animation.CrossFade("run");
				animation.wrapMode = WrapMode.Loop;
				horseState = HorseState.GO_HOME;
				
				homePhase = Phase.PHASE_1;
				
				break;
				
			case Phase.PHASE_1:
				transform.position = targetPosition;
				targetPosition.Set(m_homePosition.x, m_y, m_homePosition.z);
				
				motor.desiredFacingDirection = m_homePosition - targetPosition;
				
				homePhase = Phase.PHASE_2;
				break;
			
			case Phase.PHASE_2:
				horseState = HorseState.READY_FOR_RIDE;
				
				motor.desiredMovementDirection = Vector3.zero;
				motor.desiredFacingDirection = Vector3.zero;
				
				transform.position = initPosition;
				transform.rotation = initRotation;
				
				(motor as NormalCharacterMotor).RestartVelocity();
				horseState = HorseState.RIDE;
				controllState = ControllState.MANUAL;
				animation.CrossFade("stay");
				
				m_HorseAudioSource.Stop();
				
				animation.wrapMode = WrapMode.Loop;
				
				StartCoroutine(m_CowboyScript.startOffAnimation());
				homePhase = Phase.PHASE_3;
				
				break;
		}
	}
	
	public void restart() {
		m_HorseAudioSource.Stop();
		
		stopBackLegs = false;
		unblock = true;
		
		animation.CrossFade("stay");
		animation.wrapMode = WrapMode.Loop;
		
		targetPosition = startPosition;
		
		controllState = ControllState.MANUAL;
		horseState = HorseState.WAIT;
		phase = Phase.NONE;
		homePhase = Phase.NONE;
		hellPhase = Phase.NONE;

		motor.desiredMovementDirection = Vector3.zero;
		motor.desiredFacingDirection = Vector3.zero;
		
		transform.position = startPosition;
		transform.rotation = startRotation;
		(motor as NormalCharacterMotor).RestartVelocity();
	}
	
	public void goToTheHell() {
		// The route goes to (-7, m_y, 7), then to startPosition, and on arriving there calls
		// restart, which leaves the horse in MANUAL control and the WAIT state.
		switch(hellPhase) {
			case Phase.NONE:
				if(!animation.IsPlaying("run")) {
						animation.CrossFade("run");
		
				}	
				controllState = ControllState.MOTOR;
				
				targetPosition = new Vector3(-7f, m_y, 7f);

				horseState = HorseState.GO_TO_HELL;

				hellPhase = Phase.PHASE_2;
				break;
			
			case Phase.PHASE_1:
				targetPosition = startPosition + new Vector3(5.0f, 0f, 0f);
				hellPhase = Phase.PHASE_2;
				break;
			
			case Phase.PHASE_2:
				targetPosition = startPosition;
				hellPhase = Phase.PHASE_3;
				break;
			
			case Phase.PHASE_3:
				restart();
				break;
		}
	}
	
	public void goHomeHorse() {
			// Called after restart: MANUAL control with GO_HOME makes Update walk the horse to the
			// home point.
			controllState = ControllState.MANUAL;
			
			targetPosition.Set(m_homePosition.x, m_y, m_homePosition.z);
			
			horseState = HorseState.GO_HOME;
	}
	
	private void Update () {
		if(controllState == ControllState.MANUAL) {
			if(horseState == HorseState.GO_HOME) {
				Vector3 direction = targetPosition - transform.position;
				
				if(!animation.IsPlaying("run")) {
					if(unblock) {
						animation.CrossFade("run");
					}	
					
					animation.wrapMode = WrapMode.Loop;
					
					m_HorseAudioSource.clip = m_RunClip;
					m_HorseAudioSource.loop = true;
					m_HorseAudioSource.Play();
				}
				
				// The distance is measured before this 0.3-unit step, so a horse 0.6 away steps to
				// 0.3 and then snaps onto the target. Because the 0.65 threshold is larger than
				// the step, the horse never walks past the target.
				transform.position += direction.normalized*0.3f;
				
				if(direction.magnitude <= 0.65f) {
					horseState = HorseState.READY_FOR_RIDE;
					
					transform.position = targetPosition;
				}
				
			} else if(horseState == HorseState.READY_FOR_RIDE) {
				// This branch runs for a single frame, because the state becomes RIDE at once. So
				// the arrival pose is recorded and horseIsReadyCallback starts only once, and
				// PHASE_1 lets the cowboy's OnHorse pick the first waypoint.
				if(!animation.IsPlaying("stay")) {
					animation.CrossFade("stay");
				}
				
				m_HorseAudioSource.Stop();
				
				animation.wrapMode = WrapMode.Loop;
				
				initPosition = transform.position;
				initRotation = transform.rotation;

				StartCoroutine(m_CowboyScript.horseIsReadyCallback());
				horseState = HorseState.RIDE;
				phase = Phase.PHASE_1;
			}
		} else if(controllState == ControllState.MOTOR) {
			
			if(motor.jumping) {
				if(!animation.IsPlaying("jump")) {
					if(unblock) {
						animation.CrossFade("jump");
					}	
					
					animation.wrapMode = WrapMode.Once;
					
					m_HorseAudioSource.clip = m_JumpClip;
					m_HorseAudioSource.loop = false;
					m_HorseAudioSource.Play();
				}
			} else if(motor.grounded) {
				if(!animation.IsPlaying("run")) {
					if(unblock) {
						animation.CrossFade("run");
					}	
					
					animation.wrapMode = WrapMode.Loop;
					
					m_HorseAudioSource.clip = m_RunClip;
					m_HorseAudioSource.loop = true;
					m_HorseAudioSource.Play();
				}
			}
			
			// The horse faces the target and drives forward through the motor, while MoveTowards
			// also pulls it toward the target.
			Vector3 direction = targetPosition - transform.position;
			motor.desiredFacingDirection = direction.normalized;
			motor.desiredMovementDirection = Vector3.forward;
			
			transform.position = Vector3.MoveTowards(transform.position, targetPosition, smooth);
			// Within 1.8 units, the routine that matches horseState sets the next target; RIDE
			// falls through to runHorse.
			if(direction.magnitude < 1.8f) {
				if(horseState == HorseState.GO_HOME) {
					goHomeAgain();
				} else if(horseState == HorseState.GO_TO_HELL) {
					goToTheHell();
				} else {
					runHorse();
				}
			}
		} 
	}
}
