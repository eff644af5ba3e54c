using UnityEngine;
using Vuforia;

/// <summary>
/// Sits on an image target. When the tracker finds the target, its character starts smoking and
/// becomes the one the smoke button drives; when a found target is lost, the character's sounds
/// stop, everything is reset and the button goes.
/// </summary>
public class trackingScript : MonoBehaviour, ITrackableEventHandler {
	public CigObjectInterface m_CharacterScript;
	public guiScript m_GuiScript;

	private void Start () {
		TrackableBehaviour trackable = GetComponent(typeof(TrackableBehaviour)) as TrackableBehaviour;
		trackable.RegisterTrackableEventHandler(this);
	}

	public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus) {
		if(isFound(newStatus)) {
			m_GuiScript.m_cowboyScript = m_CharacterScript;
			m_CharacterScript.init();
		} else if(isFound(previousStatus)) {
			m_CharacterScript.lose();
			m_GuiScript.restart();
			m_GuiScript.m_cowboyScript = null;
		}
	}

	private static bool isFound(TrackableBehaviour.Status status) {
		return status == TrackableBehaviour.Status.DETECTED || status == TrackableBehaviour.Status.TRACKED;
	}
}
