/*
 * Moves a cowboy figure between smoking on a package and riding a horse, working with a
 * horseScript that calls back into it. SmokeOff runs stopSmooking, which ends the smoking and
 * after 6 s sends the horse home; on arrival the horse starts horseIsReadyCallback, which mounts
 * the cowboy and starts the ride. SmokeOn only tells the horse to leave the ride; once it reaches
 * its stop point, the horse starts startOffAnimation, which dismounts the cowboy and relights.
 * showGUI is cleared when a sequence starts and set again only at its end, and guiScript draws the
 * button only while it is set.
 */
using UnityEngine;
using System.Collections;

public class cowboyScript : CigObjectInterface {
	public GameObject m_gameObject;
	public horseScript m_HorseScript;
	public Transform m_HorseSeatTransform;
	private bool showGUI;
	public Vector3 m_HorseOffset;
	/// <summary>
	/// Parent, position and rotation captured in Start; restart and startOffAnimation put the
	/// cowboy back here after OnHorse has parented him to the horse seat.
	/// </summary>
	private Transform oldParent;
	private Vector3 initPosition;
	private Quaternion initRotation;
	public AudioSource m_cowboyAudioSource;
	public AudioClip m_WhistlingClip;
	public AudioClip m_SmookingClip;
	public AudioClip m_CigaretesDestroyClip;
	public AudioClip m_JumpOffClip;
	public AudioClip m_JumpOnClip;
	public AudioClip m_StartSmookingClip;
	public AudioClip m_GetOnTheHorseClip;
	public GameObject m_Cigaretes;
	public GameObject m_Lighter;
	public ParticleSystem m_CigaretePS;
	public ParticleSystem m_MountSmokePS;
	public ParticleSystem m_LighterPS;
	
	private bool firstStart = true;

	private void Start () {
		showGUI = true;
		
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		oldParent = m_gameObject.transform.parent;
		
		initPosition = m_gameObject.transform.position;
		initRotation = m_gameObject.transform.rotation;

		
		m_Cigaretes.renderer.enabled = false;
		m_Lighter.renderer.enabled = false;
		
		m_CigaretePS.enableEmission = false;
		m_MountSmokePS.enableEmission = false;
		m_LighterPS.enableEmission = false;
	}
	
	/// <summary>
	/// firstStart makes this run once per restart cycle, so repeated calls don't restart the
	/// looping smoke clip and sound.
	/// </summary>
	public override void init() {
		if(firstStart) {
			m_gameObject.animation.Rewind();
			m_gameObject.animation.Play("Smooking");
			m_gameObject.animation.wrapMode = WrapMode.Loop;
			
			m_cowboyAudioSource.clip = m_SmookingClip;
			m_cowboyAudioSource.loop = true;
			m_cowboyAudioSource.Play();
			
			firstStart = false;
			
			m_Cigaretes.renderer.enabled = true;
			m_Lighter.renderer.enabled = false;
			
			m_CigaretePS.enableEmission = true;
			m_MountSmokePS.enableEmission = true;
			m_LighterPS.enableEmission = false;
		}
	}
	
	public override void lose() {
	}
	
	public override void restart() {
		showGUI = true;
		
		firstStart = true;
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		
		m_gameObject.transform.parent = oldParent;
		m_gameObject.transform.position = initPosition;
		m_gameObject.transform.rotation = initRotation;
		
		m_cowboyAudioSource.Stop();
		
		m_Cigaretes.renderer.enabled = false;
		m_Lighter.renderer.enabled = false;
		
		m_CigaretePS.enableEmission = false;
		m_MountSmokePS.enableEmission = false;
		m_LighterPS.enableEmission = false;
		
		m_HorseScript.restart();
	}

	/// <summary>
	/// The cowboy's part follows later, when the horse reaches its stop point in goHomeAgain and
	/// starts startOffAnimation.
	/// </summary>
	public override void SmokeOn() {
		showGUI = false;
		m_HorseScript.goHomeAgain();
	}

	public override void SmokeOff() {
		showGUI = false;
		startOnAnimation();
	}
	
	public override bool ShowGUI() {
		return showGUI;
	}
	
	private IEnumerator stopSmooking() {
		// Snaps the horse back to its start pose first, so that goHomeHorse at the end moves it
		// from there.
		m_HorseScript.restart();
		m_cowboyAudioSource.Stop();
		
		m_gameObject.animation.CrossFade("Stop Smooking");
		m_MountSmokePS.enableEmission = false;
		
		m_cowboyAudioSource.clip = m_CigaretesDestroyClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();
		
		m_gameObject.animation.wrapMode = WrapMode.Once;
		// With CompleteOthers, the jump-off waits for the current clips to finish, so it starts
		// after the stop-smoking clip.
		m_gameObject.animation.PlayQueued("Jump off the package", QueueMode.CompleteOthers);
		
		yield return new WaitForSeconds(1.4f);
		m_Cigaretes.renderer.enabled = false;
		m_CigaretePS.enableEmission = false;
		
		yield return new WaitForSeconds(0.5f);
		m_cowboyAudioSource.clip = m_JumpOffClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();
		
		m_gameObject.animation.PlayQueued("whitling", QueueMode.CompleteOthers);
		
		yield return new WaitForSeconds(1.9f);
		m_cowboyAudioSource.clip = m_WhistlingClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();

		yield return new WaitForSeconds(2.2f);
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		m_gameObject.animation.CrossFade("stay");
		
		// Reached 6.0 s after the press (1.4 + 0.5 + 1.9 + 2.2); the horse now walks home in its
		// own Update and starts horseIsReadyCallback on arrival.
		m_HorseScript.goHomeHorse();
		
		yield return new WaitForSeconds(0);
	}
	
	public IEnumerator horseIsReadyCallback() {
		m_gameObject.animation["get on the horse"].speed = 1;
		
		m_gameObject.animation.CrossFade("get on the horse");
		m_gameObject.animation.wrapMode = WrapMode.Once;
		
		m_cowboyAudioSource.clip = m_GetOnTheHorseClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();

		// After 1.5 s of mounting, riding loops and OnHorse attaches the cowboy to the seat and
		// sends the horse toward its first waypoint. The GUI returns 0.5 s later.
		yield return new WaitForSeconds(1.5f);
		m_gameObject.animation.CrossFade("riding");
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		
		OnHorse();

		yield return new WaitForSeconds(0.5f);
		showGUI = true;
	}
	
	public void OnBackLegs() {
		m_gameObject.animation.CrossFade("on the back legs");
		m_gameObject.animation.wrapMode = WrapMode.Once;
	}
	
	public void Riding() {
		m_gameObject.animation.PlayQueued("riding");
		m_gameObject.animation.wrapMode = WrapMode.Loop;
	}
	
	
	/// <summary>
	/// Assigning the parent keeps the cowboy's world pose, so from here he moves with the seat. The
	/// horse is in PHASE_1 at this point, so runHorse picks the first waypoint.
	/// </summary>
	private void OnHorse() {
		m_gameObject.transform.parent = m_HorseSeatTransform;
		
		m_HorseScript.runHorse();
	}

	private void startOnAnimation() {
		StartCoroutine(stopSmooking());
	}
	
 	/// <summary>
 	/// Divides the conjugate by the squared length: for (0, 0, 0, 2) the squared length is 4 and
 	/// the result is (0, 0, 0, 0.5). A zero quaternion divides by zero and yields non-finite
 	/// components.
 	/// </summary>
 	private static Quaternion Inverse(Quaternion quaternion) {
        Quaternion result;

        float sqrLength = quaternion.x * quaternion.x + quaternion.y * quaternion.y + 
				quaternion.z * quaternion.z + quaternion.w * quaternion.w;
        float invSqrLength = 1 / sqrLength;

        result.x = -quaternion.x * invSqrLength;
        result.y = -quaternion.y * invSqrLength;
        result.z = -quaternion.z * invSqrLength;
        result.w = quaternion.w * invSqrLength;

        return result;
    }
	
	public IEnumerator startOffAnimation() {
		// The world pose is set while still parented to the seat, then the parent is restored;
		// assigning the parent keeps that world pose.
		m_gameObject.transform.position = initPosition;
		m_gameObject.transform.rotation = initRotation;
		m_gameObject.transform.parent = oldParent;
		
		m_gameObject.animation.wrapMode = WrapMode.Once;
		
		// ClampForever with time at the clip's length holds its last frame, so the cowboy shows
		// the mounted pose for 1.1 s. After that the state goes back to Once at time 0, so the
		// next mount plays from the start.
		m_gameObject.animation["get on the horse"].wrapMode = WrapMode.ClampForever;
		m_gameObject.animation["get on the horse"].time = m_gameObject.animation["get on the horse"].length;
		m_gameObject.animation.CrossFade("get on the horse");
		
		yield return new WaitForSeconds(1.1f);
		
		m_gameObject.animation["get on the horse"].wrapMode = WrapMode.Once;
		m_gameObject.animation["get on the horse"].time = 0;
		m_gameObject.animation.CrossFade("jump on the package");
		
		yield return new WaitForSeconds(0.5f);
		
		m_gameObject.animation["get on the horse"].wrapMode = WrapMode.Once;
		
		m_cowboyAudioSource.clip = m_JumpOnClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();
		
		m_gameObject.animation.PlayQueued("start smooking");
		
		yield return new WaitForSeconds(0.3f);
		
		// The horse leaves 1.9 s after this coroutine starts (1.1 + 0.5 + 0.3), heading for its
		// far point and then its start pose.
		m_HorseScript.goToTheHell();
		
		yield return new WaitForSeconds(4f);
		
		m_gameObject.animation["get on the horse"].wrapMode = WrapMode.Once;
		m_Cigaretes.renderer.enabled = true;
		m_Lighter.renderer.enabled = true;
		
		yield return new WaitForSeconds(0.4f);
		
		m_cowboyAudioSource.clip = m_StartSmookingClip;
		m_cowboyAudioSource.loop = false;
		m_cowboyAudioSource.Play();
		
		m_CigaretePS.enableEmission = true;
		m_gameObject.animation.PlayQueued("Smooking", QueueMode.CompleteOthers);
		
		yield return new WaitForSeconds(0.1f);
		m_LighterPS.enableEmission = true;
		
		yield return new WaitForSeconds(0.7f);
		m_LighterPS.enableEmission = false;
		
		yield return new WaitForSeconds(0.9f);
		m_Lighter.renderer.enabled = false;
		
		yield return new WaitForSeconds(0.1f);
		
		m_cowboyAudioSource.clip = m_SmookingClip;
		m_cowboyAudioSource.loop = true;
		m_cowboyAudioSource.Play();
		
		yield return new WaitForSeconds(2f);
		
		m_MountSmokePS.enableEmission = true;
		
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		// The waits add up to 10.1 s, so the button stays hidden that long after the horse reaches
		// its stop point.
		showGUI = true;
	}

	private void Update () {
	}
}
