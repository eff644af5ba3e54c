using UnityEngine;
using System.Collections;

/// <summary>
/// A smoking character as guiScript and trackingScript drive it: init when its target is found,
/// lose and restart when it is lost, SmokeOff and SmokeOn from the button, which shows only while
/// ShowGUI is true.
/// </summary>
public abstract class CigObjectInterface : MonoBehaviour {
	public abstract void init();
	public abstract void lose();
	public abstract void restart();
	public abstract void SmokeOn();
	public abstract void SmokeOff();
	public abstract bool ShowGUI();
}
