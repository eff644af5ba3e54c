/*
 * Draws the on-screen smoke toggle and a 4 s splash screen with Unity's immediate-mode GUI. The
 * button is drawn only while the assigned figure's ShowGUI returns true. Each press alternates
 * between SmokeOff and SmokeOn, and the icon texture itself holds the toggle state.
 */
using UnityEngine;
using System.Collections;

public class guiScript : MonoBehaviour {
	public Texture2D m_smokeIconOn;
	public Texture2D m_smokeIconOff;
	private Texture2D m_smokeIcon;
	public CigObjectInterface m_cowboyScript;
	public Texture2D m_splashScreenBackground;
	public Texture2D m_splashScreenLogo;
	public Texture2D m_splashScreenInfo;
	
	private bool showSplashscreen;
	private bool startApp;
	
	public CigObjectInterface[] m_allCowboysScript;

	private void Start () {
		m_smokeIcon = m_smokeIconOff;
		showSplashscreen = true;
		startApp = true;
	}

	private void OnGUI () {
		// The splash timer starts on the first OnGUI call, not in Start.
		if(startApp) {
			StartCoroutine(ShowSplashScreen());
			startApp = false;
		}
		
		if(m_cowboyScript != null && m_cowboyScript.ShowGUI()) {
			// Sizes scale to the shorter screen side at 960 px; on 1920x1080, scale = 1.125, giving a
			// 168.75 px button 56.25 px from the top-right corner.
			float scale = Mathf.Min(Screen.height, Screen.width) /960f;
			float buttonSize = 150f*scale;
			float margin = 50f*scale;
			if(GUI.Button(new Rect(Screen.width - margin - buttonSize, margin, buttonSize, buttonSize), m_smokeIcon, GUIStyle.none)){
				// The icon starts off, so the first press after Start or restart calls SmokeOff
				// and the next one calls SmokeOn.
				if(isOn()) {
					m_smokeIcon = m_smokeIconOff;
					m_cowboyScript.SmokeOn();
				} else {
					m_smokeIcon = m_smokeIconOn;
					m_cowboyScript.SmokeOff();
				}
			}
		}

		// Drawn after the button, so the splash appears over it. On a 1920x1080 screen the info
		// image is 864 px high and about 1096 px wide, centred, and the logo is a 216 px square at
		// the top right. Portrait screens halve both heights.
		if(showSplashscreen) {
			float tempBackHeight = 0.8f;
			float tempLogoHeight = 0.2f;
			
			if(Screen.height > Screen.width) {
				tempLogoHeight = 0.1f;
				tempBackHeight = 0.4f;
			}
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_splashScreenBackground);
			float ratio = 1.2687366f;
			float width = Screen.height*tempBackHeight*ratio;
			float height = Screen.height*tempBackHeight;
			GUI.DrawTexture(new Rect((Screen.width - width)*0.5f, (Screen.height - height)*0.5f, width, height), m_splashScreenInfo);
			
			ratio = 1f;
			width = Screen.height*tempLogoHeight*ratio;
			height = Screen.height*tempLogoHeight;
			GUI.DrawTexture(new Rect(Screen.width - width, 0, width, height), m_splashScreenLogo);
		}
	}
	
	private IEnumerator ShowSplashScreen() {
		yield return new WaitForSeconds(4.0f);
		showSplashscreen = false;
	}
	
	public void restart() {
		m_smokeIcon = m_smokeIconOff;
		
		for(int i = 0; i < m_allCowboysScript.Length; i++) {
			if(m_allCowboysScript[i] != null) {
				m_allCowboysScript[i].restart();
			}
		}
	}
	
	private bool isOn() {
		return m_smokeIcon == m_smokeIconOn;
	}

	private void Update () {
	}
}
