/*
 * Plays a smoking figure that stops and relights on command, with no horse involved: SmokeOff runs
 * stopSmooking and SmokeOn runs startOffAnimation, and each clears showGUI until its sequence
 * ends. The cigarettes, the lighter and the three particle systems start hidden and off. init
 * lights them once per restart, and each sequence then switches them in step with its clips.
 */
using System;
using UnityEngine;
using System.Collections;

public class eagleScript : CigObjectInterface {
	public GameObject m_gameObject;
	private bool showGUI;

	public AudioSource m_womanAudioSource;
	public AudioClip m_SmookingClip;
	public AudioClip m_CigaretesDestroyClip;
	public AudioClip m_StartSmookingClip;
	public AudioClip m_BaldEagleClip;
	public AudioClip m_LoopEagleClip;

	public GameObject m_Cigaretes;
	public GameObject m_Lighter;
	public ParticleSystem m_CigaretePS;
	public ParticleSystem m_MountSmokePS;
	public ParticleSystem m_LighterPS;
	
	private bool firstStart = true;

	private void Start () {
		showGUI = true;
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		
		m_Cigaretes.renderer.enabled = false;
		m_Lighter.renderer.enabled = false;
		
		m_CigaretePS.enableEmission = false;
		m_MountSmokePS.enableEmission = false;
		m_LighterPS.enableEmission = false;
		
	}
	
	public override void init() {
		if(firstStart) {
			// Rewind puts every animation state back to time 0, so the smoking clip starts from
			// its first frame.
			m_gameObject.animation.Rewind();
			m_gameObject.animation.Play("smooking");
			m_gameObject.animation.wrapMode = WrapMode.Loop;
			
			m_womanAudioSource.clip = m_SmookingClip;
			m_womanAudioSource.loop = true;
			m_womanAudioSource.Play();
			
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
		
		m_womanAudioSource.Stop();
		
		m_Cigaretes.renderer.enabled = false;
		m_Lighter.renderer.enabled = false;
		
		m_CigaretePS.enableEmission = false;
		m_MountSmokePS.enableEmission = false;
		m_LighterPS.enableEmission = false;
	}

	public override void SmokeOn() {
		showGUI = false;
		StartCoroutine(startOffAnimation());
	}

	public override void SmokeOff() {
		showGUI = false;
		startOnAnimation();
	}
	
	public override bool ShowGUI() {
		return showGUI;
	}

	private IEnumerator stopSmooking() {

		m_womanAudioSource.Stop();
		
		m_gameObject.animation.CrossFade("stop_smooking");
		m_gameObject.animation.wrapMode = WrapMode.Once;		
		m_MountSmokePS.enableEmission = false;
		
		m_womanAudioSource.clip = m_CigaretesDestroyClip;
		m_womanAudioSource.loop = false;
		m_womanAudioSource.Play();
		
		// The queued copy of "loop" made here is the state that startOffAnimation later times its
		// start against.
		m_gameObject.animation.PlayQueued("loop");
		
		yield return new WaitForSeconds(0.5f);
		m_Cigaretes.renderer.enabled = false;
		m_CigaretePS.enableEmission = false;		
		
		yield return new WaitForSeconds(1.8f);
		m_womanAudioSource.clip = m_BaldEagleClip;
		m_womanAudioSource.loop = false;
		m_womanAudioSource.Play();

		// GUI returns 3.7 s after the eagle call and the looping eagle sound 3 s later, unless a
		// press in that gap has already started the return to smoking.
		yield return new WaitForSeconds(3.7f);
		
		// The GUI comes back 6.0 s after the press (0.5 + 1.8 + 3.7), with the queued loop clip
		// left repeating.
		showGUI = true;
		m_gameObject.animation.wrapMode = WrapMode.Loop;

		yield return new WaitForSeconds(3.0f);
		
		if(showGUI) {
			m_womanAudioSource.clip = m_LoopEagleClip;
			m_womanAudioSource.loop = true;
			m_womanAudioSource.Play();
		}
		
	}

	private void startOnAnimation() {
		StartCoroutine(stopSmooking());
	}

	public IEnumerator startOffAnimation() {
		m_gameObject.animation.PlayQueued("start_smooking");
		m_gameObject.animation.wrapMode = WrapMode.Once;
		
		// A queued copy of a clip gets the suffix " - Queued Clone". The wait runs to the end of
		// the current loop cycle: with a 2 s clip at time 5.5, 5.5 % 2 = 1.5, so the wait is 0.5
		// s. This needs the copy that stopSmooking queued to exist.
		AnimationState state = m_gameObject.animation["loop - Queued Clone"];
		yield return new WaitForSeconds(state.length - state.time % state.length);

		yield return new WaitForSeconds(0.7f);
		m_Cigaretes.renderer.enabled = true;
		m_Lighter.renderer.enabled = true;
		yield return new WaitForSeconds(1.0f);
		m_womanAudioSource.clip = m_StartSmookingClip;
		m_womanAudioSource.loop = false;
		m_womanAudioSource.Play();

		m_CigaretePS.enableEmission = true;
		m_gameObject.animation.PlayQueued("smooking", QueueMode.CompleteOthers);
		
		yield return new WaitForSeconds(0.1f);
		m_LighterPS.enableEmission = true;
		
		yield return new WaitForSeconds(0.7f);
		m_LighterPS.enableEmission = false;

		yield return new WaitForSeconds(0.9f);
		m_Lighter.renderer.enabled = false;
		
		yield return new WaitForSeconds(0.1f);
		// Waits out the rest of the queued start_smooking copy the same way, so the looping smoke
		// sound starts only once that clip has finished.
		state = m_gameObject.animation["start_smooking - Queued Clone"];
		yield return new WaitForSeconds(state.length - state.time % state.length);
		
		m_womanAudioSource.clip = m_SmookingClip;
		m_womanAudioSource.loop = true;
		m_womanAudioSource.Play();
		
		yield return new WaitForSeconds(2f);
		
		m_MountSmokePS.enableEmission = true;
		m_gameObject.animation.wrapMode = WrapMode.Loop;
		showGUI =true;
	}

	/// <summary>
	/// Every frame logs each animation state as "+(name)" followed by its time within the current
	/// cycle, all joined into one line.
	/// </summary>
	private void Update () {
		string str = String.Empty;
		foreach(AnimationState state in m_gameObject.animation) {
			str += "+(" + state.name + ")" + state.time % state.length;
		}
		Debug.Log(str);
	}
}
