// The start: does the engine's and the camera's part and no more. It builds the scene that the Unity
// scene file would hold (placeholder art: clips, sounds and textures are named blanks), runs frames,
// and passes on the tracker's found/lost and screen taps read from standard input:
//   found NAME | lost NAME   the tracker finds or loses target cowboy, eagle or mummy
//   tap X Y                  a touch at screen point X,Y (origin top left)
//   wait S                   runs S seconds of frames
//   screen W H               screen size (1920 x 1080 until set)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using Vuforia;

/// <summary>
/// Holds no state of its own: everything it builds lives in the engine's static lists, which Run
/// clears first.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Run(Console.In);
	}

	public static void Run(TextReader input)
	{
		// Clears what an earlier call left in the engine's static lists and resets the clock and
		// screen, so each call starts from 0.00 with an empty scene; the tests rely on this when
		// they call Run more than once.
		Engine.Reset();
		Dictionary<string, TrackableBehaviour> targets = BuildScene();
		// One frame before any command, so that each behaviour's Start runs: trackingScript
		// registers with its TrackableBehaviour there, and a found reported before this frame
		// would reach no handler. This frame is stamped 0.00.
		Engine.Frame();
		string line;
		// Each line is one command; the loop ends only when the reader gives null at the end of
		// input.
		while ((line = input.ReadLine()) != null)
		{
			// Runs of spaces are dropped, so a blank line gives no words and passes every branch
			// silently, while any other line that matches no command is reported on standard error
			// and skipped.
			string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// found maps to TRACKED and lost to NOT_FOUND, and a name that is not a key falls
			// through to the error message. The tracker passes on only a change of status, so a
			// second found in a row starts nothing.
			if (word.Length == 2 && (word[0] == "found" || word[0] == "lost") && targets.ContainsKey(word[1]))
				targets[word[1]].OnTrackerUpdate(word[0] == "found" ? TrackableBehaviour.Status.TRACKED : TrackableBehaviour.Status.NOT_FOUND);
			else if (word.Length == 3 && word[0] == "tap")
				Engine.Tap(Number(word[1]), Number(word[2]));
			else if (word.Length == 2 && word[0] == "wait")
				Engine.Run(Number(word[1]));
			else if (word.Length == 3 && word[0] == "screen")
			{
				// The cast drops the fraction, so screen 1080.7 1920 sets a width of 1080; the GUI
				// of the next frame sees the new size.
				Screen.width = (int)Number(word[1]);
				Screen.height = (int)Number(word[2]);
			}
			else if (word.Length > 0)
				Console.Error.WriteLine("not understood: " + line);
		}
	}

	/// <summary>
	/// The invariant culture keeps the dot as the decimal point whatever the machine's locale, so
	/// wait 0.5 is half a second. A word that is not a number throws FormatException, which leaves
	/// Run.
	/// </summary>
	private static float Number(string word)
	{
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Components join the engine's list in the order they are added here, and that is the order
	/// their Start and Update run in each frame, with the GUI first. Returns the three targets
	/// under the names that found and lost accept.
	/// </summary>
	private static Dictionary<string, TrackableBehaviour> BuildScene()
	{
		guiScript gui = new GameObject("GUI").AddComponent<guiScript>();
		gui.m_smokeIconOn = Texture("smoke_on");
		gui.m_smokeIconOff = Texture("smoke_off");
		gui.m_splashScreenBackground = Texture("splash_background");
		gui.m_splashScreenLogo = Texture("splash_logo");
		gui.m_splashScreenInfo = Texture("splash_info");
		// The mummy plays its sounds through this camera source too, so they come out under the
		// name AR camera.
		AudioSource cameraAudio = new GameObject("AR camera").AddComponent<AudioSource>();

		// Each target is a root at the origin and everything else hangs under it, so the positions
		// given below are world positions.
		Transform cowboyTarget = Make("cowboy target", null, Vector3.zero).transform;
		GameObject cowboy = Make("cowboy", cowboyTarget, Vector3.zero);
		GameObject horse = Make("horse", cowboyTarget, new Vector3(-15, 0, 15));
		cowboyScript cowboyScript = cowboy.AddComponent<cowboyScript>();
		cowboyScript.m_gameObject = cowboy;
		cowboy.AddComponent<Animation>();
		cowboyScript.m_cowboyAudioSource = cowboy.AddComponent<AudioSource>();
		cowboyScript.m_WhistlingClip = Sound("whistling");
		cowboyScript.m_SmookingClip = Sound("smoking");
		cowboyScript.m_CigaretesDestroyClip = Sound("cigarettes destroyed");
		cowboyScript.m_JumpOffClip = Sound("jump off");
		cowboyScript.m_JumpOnClip = Sound("jump on");
		cowboyScript.m_StartSmookingClip = Sound("lighting up");
		cowboyScript.m_GetOnTheHorseClip = Sound("get on the horse");
		cowboyScript.m_Cigaretes = Prop("cowboy cigarettes", cowboy.transform);
		cowboyScript.m_Lighter = Prop("cowboy lighter", cowboy.transform);
		cowboyScript.m_CigaretePS = Smoke("cowboy cigarette smoke", cowboy.transform);
		cowboyScript.m_MountSmokePS = Smoke("cowboy mouth smoke", cowboy.transform);
		cowboyScript.m_LighterPS = Smoke("cowboy lighter flame", cowboy.transform);
		cowboyScript.m_HorseScript = horse.AddComponent<horseScript>();
		// Placed one unit above the horse's own position, (-15, 0, 15).
		cowboyScript.m_HorseSeatTransform = Make("horse seat", horse.transform, new Vector3(-15, 1, 15)).transform;
		horse.AddComponent<Animation>();
		horse.AddComponent<AudioSource>();
		horse.AddComponent<NormalCharacterMotor>();
		horseScript horseScript = cowboyScript.m_HorseScript;
		horseScript.m_CowboyScript = cowboyScript;
		horseScript.m_homePosition = new Vector3(3, 0, 0);
		horseScript.smooth = 0.1f;
		horseScript.m_HorseOnBackLegsClip = Sound("horse on back legs");
		horseScript.m_RunClip = Sound("horse run");
		horseScript.m_JumpClip = Sound("horse jump");

		Transform eagleTarget = Make("eagle target", null, Vector3.zero).transform;
		GameObject eagle = Make("eagle", eagleTarget, Vector3.zero);
		eagleScript eagleScript = eagle.AddComponent<eagleScript>();
		eagleScript.m_gameObject = eagle;
		// The lengths set the timing: stop_smooking lasts 2.5 s, so a clip queued behind it starts
		// about 2.5 s after the crossfade. Names never given a clip here play as one-second
		// blanks.
		Clips(eagle.AddComponent<Animation>(), "smooking", 3, "stop_smooking", 2.5f, "loop", 4, "start_smooking", 4);
		eagleScript.m_womanAudioSource = eagle.AddComponent<AudioSource>();
		eagleScript.m_SmookingClip = Sound("smoking");
		eagleScript.m_CigaretesDestroyClip = Sound("cigarettes destroyed");
		eagleScript.m_StartSmookingClip = Sound("lighting up");
		eagleScript.m_BaldEagleClip = Sound("bald eagle call");
		eagleScript.m_LoopEagleClip = Sound("eagle flight");
		eagleScript.m_Cigaretes = Prop("eagle cigarettes", eagle.transform);
		eagleScript.m_Lighter = Prop("eagle lighter", eagle.transform);
		eagleScript.m_CigaretePS = Smoke("eagle cigarette smoke", eagle.transform);
		eagleScript.m_MountSmokePS = Smoke("eagle mouth smoke", eagle.transform);
		eagleScript.m_LighterPS = Smoke("eagle lighter flame", eagle.transform);

		Transform mummyTarget = Make("mummy target", null, Vector3.zero).transform;
		GameObject mummy = Make("mummy", mummyTarget, Vector3.zero);
		GameObject camel = Make("camel", mummyTarget, new Vector3(12, 0, 0));
		mummyScript mummyScript = mummy.AddComponent<mummyScript>();
		mummyScript.m_gameObject = mummy;
		Clips(mummy.AddComponent<Animation>(), "stay", 0.5f, "jump_off_the_package", 1.5f, "stretch_the_back", 3.5f,
			"magic", 3, "idle", 3, "take_the_jar", 1.5f, "drink", 3.5f, "take_off_the_jar", 1.5f);
		mummyScript.m_sarcophageObject = Make("sarcophagus", mummyTarget, new Vector3(0, 0, -1));
		mummyScript.m_sarcophageObject.AddComponent<Animation>();
		mummyScript.m_CamelScript = camel.AddComponent<camelScript>();
		// The camel stands at x = 12 when Start records it and walks to x = 2 at 1.6 units a
		// second, so 10 / 1.6 = 6.25 s each way.
		mummyScript.m_CamelScript.m_characterPosition = new Vector3(2, 0, 0);
		mummyScript.m_CamelScript.speed = 1.6f;
		camel.AddComponent<Animation>();
		mummyScript.m_CamelSeatTransform = Make("camel seat", camel.transform, new Vector3(12, 1.5f, 0)).transform;
		// The jar hangs under the camel seat, which hangs under the camel, so it moves with the
		// camel as it walks.
		mummyScript.m_Vase = Make("jar", mummyScript.m_CamelSeatTransform, new Vector3(12, 1.8f, 0)).transform;
		mummyScript.m_MummyHand = Make("mummy hand", mummy.transform, new Vector3(0.4f, 1.2f, 0)).transform;
		mummyScript.m_mummyAudioSource = mummy.AddComponent<AudioSource>();
		mummyScript.m_cameraAudioSource = cameraAudio;
		mummyScript.m_LeftSmokePS = Smoke("mummy left smoke", mummy.transform);
		mummyScript.m_RightSmokePS = Smoke("mummy right smoke", mummy.transform);
		mummyScript.m_dance = Sound("dance music");
		mummyScript.m_openSarcophage = Sound("sarcophagus");
		mummyScript.m_magic = Sound("magic");
		mummyScript.m_drinking = Sound("drinking");
		mummyScript.m_cracking_the_back = Sound("cracking the back");
		mummyScript.m_puttingDownCigaretes = Sound("putting down cigarettes");
		mummyScript.m_smoke = Sound("smoking");
		mummyScript.m_jumpOff = Sound("jump off");
		mummyScript.m_jumpOn = Sound("jump on");
		mummyScript.m_StartSmooke = Sound("lighting up");

		gui.m_allCowboysScript = new CigObjectInterface[] { cowboyScript, eagleScript, mummyScript };
		Dictionary<string, TrackableBehaviour> targets = new Dictionary<string, TrackableBehaviour>();
		targets["cowboy"] = Target(cowboyTarget, cowboyScript, gui);
		targets["eagle"] = Target(eagleTarget, eagleScript, gui);
		targets["mummy"] = Target(mummyTarget, mummyScript, gui);
		return targets;
	}

	/// <summary>
	/// Both components go on the target object. trackingScript finds the TrackableBehaviour with
	/// GetComponent in its Start, so both must be there before the first frame; the
	/// TrackableBehaviour is returned so that Run can feed it status.
	/// </summary>
	private static TrackableBehaviour Target(Transform target, CigObjectInterface character, guiScript gui)
	{
		trackingScript tracking = target.gameObject.AddComponent<trackingScript>();
		tracking.m_CharacterScript = character;
		tracking.m_GuiScript = gui;
		return target.gameObject.AddComponent<TrackableBehaviour>();
	}

	/// <summary>
	/// The parent is set before the position, so the position given is a world position; a null
	/// parent gives a root.
	/// </summary>
	private static GameObject Make(string name, Transform parent, Vector3 position)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.position = position;
		return g;
	}

	/// <summary>
	/// Placed at its parent's position. The Renderer takes the object's name, which labels its
	/// shown and hidden lines.
	/// </summary>
	private static GameObject Prop(string name, Transform parent)
	{
		GameObject g = Make(name, parent, parent.position);
		g.AddComponent<Renderer>();
		return g;
	}

	private static ParticleSystem Smoke(string name, Transform parent)
	{
		return Make(name, parent, parent.position).AddComponent<ParticleSystem>();
	}

	/// <summary>Gives the animation blank clips: names, each followed by its length in seconds.</summary>
	private static void Clips(Animation animation, params object[] clips)
	{
		// Reads the arguments two at a time, name then length; Convert.ToSingle takes both an int
		// such as 3 and a float such as 2.5f.
		for (int i = 0; i < clips.Length; i += 2)
			animation.AddClip(new AnimationClip { length = Convert.ToSingle(clips[i + 1]) }, (string)clips[i]);
	}

	/// <summary>
	/// The name is all the clip carries, and it is what the sound lines print.
	/// </summary>
	private static AudioClip Sound(string name)
	{
		return new AudioClip { name = name };
	}

	private static Texture2D Texture(string name)
	{
		return new Texture2D { name = name };
	}
}
