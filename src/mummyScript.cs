/*
 * Stages a mummy scene driven through the CigObjectInterface overrides. init freezes the mummy in
 * a pose with smoke and a looping smoke sound. SmokeOff runs stopSmooking, which opens the
 * sarcophagus, animates the mummy and calls the camel over. SmokeOn runs startSmooking, which
 * reverses this and restores the recorded pose. drink reparents a vase to the mummy's hand, then
 * puts it back. showGUI is cleared when SmokeOn or SmokeOff starts a sequence and is set again at
 * the sequence's end. Start must run first, because it records the parent and pose that restart
 * and startSmooking restore.
 */
using UnityEngine;
using System.Collections;

public class mummyScript : CigObjectInterface {
	public GameObject m_gameObject;
	public GameObject m_sarcophageObject;
	public camelScript m_CamelScript;
	public Transform m_Vase;
	public Transform m_CamelSeatTransform;
	public Transform m_MummyHand;

	private Vector3 m_VaseOriginalPosition;
	private Quaternion m_VaseOriginalRotation;
	public Vector3 m_CamelOffset;

	/// <summary>
	/// Lets init do its setup once; restart sets it back to true so the next init repeats it.
	/// </summary>
	private bool firstStart = true;

	private Transform oldParent;
	private Vector3 initPosition;
	private Quaternion initRotation;

	private bool showGUI;

	public AudioSource m_mummyAudioSource;
	public AudioSource m_cameraAudioSource;

	public ParticleSystem m_LeftSmokePS; 
	public ParticleSystem m_RightSmokePS; 
	private Transform m_VaseOriginalParent;

	public AudioClip m_dance;
	public AudioClip m_openSarcophage;
	public AudioClip m_magic;
	public AudioClip m_drinking;
	public AudioClip m_cracking_the_back;
	public AudioClip m_puttingDownCigaretes;
	public AudioClip m_smoke;

	public AudioClip m_jumpOff;
	public AudioClip m_jumpOn;

	public AudioClip m_StartSmooke;

	// Use this for initialization
	void Start () {
		showGUI = true;

		// World pose and parent captured once here are what restart and the end of startSmooking
		// return the mummy to.
		oldParent = m_gameObject.transform.parent;
		initPosition = m_gameObject.transform.position;
		initRotation = m_gameObject.transform.rotation;


		m_VaseOriginalParent = m_Vase.parent;
		m_LeftSmokePS.enableEmission = false;
		m_RightSmokePS.enableEmission = false;

		// Hands the camel a reference to this script before any sequence calls goToCharacter or
		// goHome on it.
		m_CamelScript.setParent(this);
	}

	public override void init(){
		if (firstStart) {
			// Speed 0 holds "stay" on its first frame as a still pose until stopSmooking sets the
			// speed back to 1.
			m_gameObject.animation["stay"].speed = 0;
			m_gameObject.animation.Play("stay");
			m_gameObject.animation.wrapMode = WrapMode.Once;
			firstStart = false;
			m_mummyAudioSource.loop = false;

			m_cameraAudioSource.clip = m_smoke;
			m_cameraAudioSource.loop = true;
			m_cameraAudioSource.Play();

			m_LeftSmokePS.enableEmission = true;
			m_RightSmokePS.enableEmission = true;
		}
	}

	void startOnAnimation()
	{
		// The coroutine's waits add up to 3 + 1.7 + 0.5 + 1.5 + 2.5 + 1 + 0.5 + 4 = 14.7 seconds
		// before it finishes.
		StartCoroutine(stopSmooking());
	}

	//on animation
	IEnumerator stopSmooking() {

		m_cameraAudioSource.clip = m_puttingDownCigaretes;
		m_cameraAudioSource.loop = false;
		m_cameraAudioSource.Play();

		m_LeftSmokePS.enableEmission = false;
		m_RightSmokePS.enableEmission = false;

		yield return new WaitForSeconds(3);

		m_sarcophageObject.animation.Play("open");

		m_mummyAudioSource.clip = m_openSarcophage;
		m_mummyAudioSource.loop = false;
		m_mummyAudioSource.Play();

		yield return new WaitForSeconds(1.7f);

		m_gameObject.animation["stay"].speed = 1;
		m_gameObject.animation.Play();

		// Queued cross-fades start one after another as each preceding clip ends, so the three
		// clips play in this order.
		m_gameObject.animation.CrossFadeQueued("jump_off_the_package");
		m_gameObject.animation.CrossFadeQueued("stretch_the_back");
		m_gameObject.animation.CrossFadeQueued("magic");
		yield return new WaitForSeconds(0.5f);

		m_mummyAudioSource.clip = m_jumpOff;
		m_mummyAudioSource.loop = false;
		m_mummyAudioSource.Play();

		yield return new WaitForSeconds(1.5f);

		m_cameraAudioSource.clip = m_cracking_the_back;
		m_cameraAudioSource.loop = false;
		m_cameraAudioSource.Play();

		yield return new WaitForSeconds(2.5f);

		m_CamelScript.goToCharacter();

		yield return new WaitForSeconds(1f);

		m_cameraAudioSource.clip = m_magic;
		m_cameraAudioSource.loop = false;
		m_cameraAudioSource.Play();

		yield return new WaitForSeconds(0.5f);
		m_gameObject.animation.CrossFadeQueued("idle");


		yield return new WaitForSeconds(4f);

		// Looping is switched on only after the whole sequence has run.
		m_gameObject.animation.wrapMode = WrapMode.Loop;
	}

	void startSmookAnimation()
	{
		StartCoroutine(startSmooking());
	}

	// off animation
	IEnumerator startSmooking() {
		// Stops the looping smoke sound left by init or stopSmooking, or the dance music from
		// drink.
		m_cameraAudioSource.Stop();
		m_gameObject.animation.wrapMode = WrapMode.Once;
		
		m_gameObject.animation.CrossFade("jump_on_the_package");
		m_gameObject.animation.CrossFadeQueued("end");

		m_mummyAudioSource.clip = m_jumpOn;
		m_mummyAudioSource.loop = false;
		m_mummyAudioSource.Play();

		yield return new WaitForSeconds(5);

		m_sarcophageObject.animation.CrossFade("close");

		m_mummyAudioSource.clip = m_openSarcophage;
		m_mummyAudioSource.loop = false;
		m_mummyAudioSource.Play();

		yield return new WaitForSeconds(1f);

		// Stopping, freezing "stay" and rewinding returns the animation to the same still first
		// frame init sets up.
		m_gameObject.animation.Stop();
		m_gameObject.animation["stay"].speed = 0;
		m_gameObject.animation.Play("stay");
		m_gameObject.animation.Rewind();
		m_gameObject.animation.wrapMode = WrapMode.Once;

		m_gameObject.transform.position = initPosition;
		m_gameObject.transform.rotation = initRotation;

		m_cameraAudioSource.clip = m_StartSmooke;
		m_cameraAudioSource.loop = false;
		m_cameraAudioSource.Play();

		yield return new WaitForSeconds(1);

		m_LeftSmokePS.enableEmission = true;
		m_RightSmokePS.enableEmission = true;

		yield return new WaitForSeconds(2);
		// After 5 + 1 + 1 + 2 = 9 seconds of waits, the GUI is shown again.
		showGUI = true;
		m_cameraAudioSource.clip = m_smoke;
		m_cameraAudioSource.loop = true;
		m_cameraAudioSource.Play();
	}

	public void drink()
	{
		StartCoroutine(startDrink());
	}

	IEnumerator startDrink() {
		m_gameObject.animation.wrapMode = WrapMode.Once;
		
		m_gameObject.animation.CrossFade("take_the_jar");
		m_gameObject.animation.CrossFadeQueued("drink");
		m_gameObject.animation.CrossFadeQueued("take_off_the_jar");
		m_gameObject.animation.CrossFadeQueued("idle");

		yield return new WaitForSeconds(0.9f);

		// The vase's local pose is saved just before reparenting, because assigning parent keeps
		// its world position and would otherwise lose the original local values.
		m_VaseOriginalPosition = m_Vase.transform.localPosition;
		m_VaseOriginalRotation = m_Vase.transform.localRotation;
		m_Vase.parent = m_MummyHand;

		yield return new WaitForSeconds(1f);

		m_cameraAudioSource.clip = m_drinking;
		m_cameraAudioSource.loop = false;
		m_cameraAudioSource.Play();

		yield return new WaitForSeconds(4.3f);

		// Puts the vase back under its original parent with the local pose saved 5.3 seconds
		// earlier.
		m_Vase.parent = m_VaseOriginalParent;
		m_Vase.transform.localPosition = m_VaseOriginalPosition;
		m_Vase.transform.localRotation = m_VaseOriginalRotation;

		yield return new WaitForSeconds(1f);

		// The camel is sent home only after the vase is back in place.
		m_CamelScript.goHome();

		yield return new WaitForSeconds(2f);

		m_gameObject.animation.wrapMode = WrapMode.Loop;

		yield return new WaitForSeconds(3f);

		// The dance starts 0.9 + 1 + 4.3 + 1 + 2 + 3 = 12.2 seconds into the routine. drink never
		// clears showGUI itself; it only sets it to true here.
		m_gameObject.animation.CrossFade("dance");
		m_cameraAudioSource.clip = m_dance;
		m_cameraAudioSource.loop = true;
		m_cameraAudioSource.Play();
		showGUI = true;
	}
	/// <summary>
	/// SmokeOn runs the closing sequence, and SmokeOff below runs the emerging one; both hide the
	/// GUI until their coroutine ends.
	/// </summary>
	public override void SmokeOn(){
		showGUI = false;
		startSmookAnimation ();
	}
	public override void SmokeOff(){
		showGUI = false;
		startOnAnimation ();
	}
	public override bool ShowGUI(){
		return showGUI;
	}

	/// <summary>
	/// Only the two audio sources are stopped; animation and particle state stay as they are.
	/// </summary>
	public override void lose(){
		m_mummyAudioSource.Stop ();
		m_cameraAudioSource.Stop ();
	}

	/// <summary>
	/// Restores the parent and pose recorded in Start and turns the smoke off, so the next init
	/// call repeats the first-start setup.
	/// </summary>
	public override void restart(){
		firstStart = true;
		m_gameObject.transform.parent = oldParent;
		m_gameObject.transform.position = initPosition;
		m_gameObject.transform.rotation = initRotation;

		m_mummyAudioSource.Stop ();
		m_cameraAudioSource.Stop ();

		m_LeftSmokePS.enableEmission = false;
		m_RightSmokePS.enableEmission = false;
	}

	// Update is called once per frame
	void Update () {
	}
}
