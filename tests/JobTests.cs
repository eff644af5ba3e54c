/*
 * Runs command lists through Program.Run and checks the lines the engine writes, with their times,
 * in the order they come. Run points Engine.Out and standard error at string writers; both are
 * shared by the whole process, so the tests are not run in parallel. InOrder looks for each
 * expected piece in a line after the one that matched the piece before, so extra lines in between
 * do not matter. Times follow the 30 frames a second clock: frame n is stamped n / 30, and a
 * command given between frames acts at the time of the last frame run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each job run as a user runs it: commands into the start, the engine's lines out.</summary>
public class JobTests
{
	// The smoke button on a 1920 x 1080 screen.
	private const string Button = "(1695, 56.25, 168.75, 168.75)";
	/// <summary>
	/// Standard error of the last Run, where Debug.Log and the not understood message are written.
	/// </summary>
	private string log;

	private List<string> Run(string commands)
	{
		StringWriter output = new StringWriter();
		StringWriter errors = new StringWriter();
		TextWriter console = Console.Error;
		// Both writers are put back in finally, so a run that throws still leaves the next test
		// with the normal ones.
		Engine.Out = output;
		Console.SetError(errors);
		// Semicolons stand for line breaks, so one string holds a whole command list.
		try { Program.Run(new StringReader(commands.Replace(";", "\n"))); }
		finally { Console.SetError(console); Engine.Out = Console.Out; }
		log = errors.ToString();
		return new List<string>(output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries));
	}

	/// <summary>Each expected piece stands in a later line than the one before; returns the index of the last.</summary>
	private static int InOrder(List<string> lines, params string[] expected)
	{
		int at = -1;
		foreach (string piece in expected)
		{
			// The search starts one line past the last match and gives -1 when nothing matches,
			// which fails found > at; one line cannot satisfy two pieces.
			int found = lines.FindIndex(at + 1, l => l.Contains(piece));
			Assert.True(found > at, "missing after line " + at + ": " + piece + "\n" + string.Join("\n", lines));
			at = found;
		}
		return at;
	}

	[Fact]
	public void SplashShowsForFourSecondsAndHalvesInPortrait()
	{
		// Frame 0 runs before the first command, so the splash appears at 0.00; 4 s is frame 120,
		// where it goes.
		List<string> lines = Run("wait 5");
		InOrder(lines, "0.00 GUI: picture splash_background (0, 0, 1920, 1080) appears",
			"0.00 GUI: picture splash_info (411.91, 108, 1096.19, 864) appears",
			"0.00 GUI: picture splash_logo (1704, 0, 216, 216) appears",
			"4.00 GUI: picture splash_background (0, 0, 1920, 1080) goes");
		// Three pictures appear and the same three go: six lines.
		Assert.Equal(6, lines.FindAll(l => l.Contains("GUI: picture")).Count);

		// The size is set before frame 1, so the portrait rectangles first appear at 0.03.
		lines = Run("screen 1080 1920;wait 1");
		InOrder(lines, "0.03 GUI: picture splash_info (52.81, 576, 974.39, 768) appears",
			"0.03 GUI: picture splash_logo (888, 0, 192, 192) appears");
	}

	[Fact]
	public void FoundTargetStartsItsCharacterAndLostResetsIt()
	{
		// The first tap at 1780, 140 falls inside the button (x 1695 to 1863.75, y 56.25 to 225)
		// but comes before any target is found.
		List<string> lines = Run("tap 1780 140;wait 1;found cowboy;wait 1;lost cowboy;wait 1;found cowboy;wait 1;lost cowboy;found mummy;wait 1");
		// The tap is frame 1 and wait 1 runs frames 2 to 31, so found comes at 31 / 30 = 1.03, and
		// the button appears in the next frame, at 1.07.
		Assert.StartsWith("1.03 cowboy: plays Smooking", lines.Find(l => !l.StartsWith("0.00")));
		InOrder(lines, "1.03 cowboy: plays Smooking", "cowboy: sound smoking starts looping", "cowboy cigarettes: shown",
			"cowboy mouth smoke: emission on", "1.07 GUI: button smoke_off " + Button + " appears",
			"2.03 cowboy: sound smoking stops", "cowboy cigarettes: hidden", "2.07 GUI: button smoke_off " + Button + " goes",
			"3.03 cowboy: plays Smooking", "cowboy: sound smoking starts looping", "3.07 GUI: button smoke_off " + Button + " appears",
			"4.03 cowboy: sound smoking stops", "4.03 mummy: plays stay", "AR camera: sound smoking starts looping");
	}

	[Fact]
	public void ButtonStartsTheQuitThenTheReturnAndIgnoresOtherTaps()
	{
		// The point 100, 100 is outside the button. The tap at 3.10 comes while the button is
		// gone, so only one quit starts.
		List<string> lines = Run("found eagle;wait 1;tap 100 100;wait 1;tap 1780 140;wait 1;tap 1780 140;wait 8;tap 1780 140;wait 1");
		// found comes at 0.00, the tap at 100, 100 is frame 31 and the button tap is frame 62,
		// 2.07, where the first reaction shows.
		Assert.StartsWith("2.07 eagle: sound smoking stops", lines.Find(l => !l.StartsWith("0.00") && !l.Contains("GUI")));
		InOrder(lines, "2.07 eagle: crossfades to stop_smooking", "2.10 GUI: button smoke_off " + Button + " goes",
			"8.07 GUI: button smoke_on " + Button + " appears", "11.13 eagle: queues start_smooking",
			"11.17 GUI: button smoke_on " + Button + " goes");
		Assert.Single(lines, l => l.Contains("crossfades to stop_smooking"));
	}

	[Fact]
	public void CowboyRidesTheCourseAndComesBackToSmoke()
	{
		List<string> lines = Run("found cowboy;wait 2;tap 1780 140;wait 60;tap 1780 140;wait 30");
		InOrder(lines, "cowboy: crossfades to Stop Smooking", "cowboy: starts Jump off the package",
			"cowboy cigarettes: hidden", "cowboy: sound jump off starts", "cowboy: sound whistling starts",
			"horse: crossfades to run", "horse: sound horse run starts looping", "horse: crossfades to stay",
			"cowboy: crossfades to get on the horse", "cowboy: crossfades to riding", "horse: crossfades to run",
			"GUI: button smoke_on", "horse: crossfades to jump", "horse: sound horse jump starts",
			"horse: crossfades to on back legs", "cowboy: crossfades to on the back legs", "cowboy: starts riding",
			"62.07 horse: crossfades to run", "horse: crossfades to stay", "cowboy: crossfades to jump on the package",
			"cowboy: sound jump on starts", "horse: crossfades to run", "cowboy lighter flame: emission on",
			"cowboy: sound smoking starts looping", "GUI: button smoke_off " + Button + " appears");
		Assert.EndsWith("horse: crossfades to stay", lines.FindLast(l => l.Contains(" horse: ")));
		int rear = lines.FindIndex(l => l.Contains("horse: crossfades to on back legs"));
		// From the rearing until the ride resumes, no horse run sound plays.
		Assert.DoesNotContain(lines.GetRange(rear, InOrder(lines, "cowboy: starts riding") - rear), l => l.Contains("sound horse run"));

		// A tap while the horse rears still takes him home.
		lines = Run("found cowboy;wait 2;tap 1780 140;wait 25;tap 1780 140;wait 15");
		// wait 25 ends at frame 811, 27.03, so the tap is frame 812, 27.07, and it cuts short the
		// rearing that began at 26.40.
		InOrder(lines, "26.40 horse: crossfades to on back legs", "27.07 horse: crossfades to run",
			"cowboy: crossfades to jump on the package", "GUI: button smoke_off " + Button + " appears");
	}

	[Fact]
	public void EagleFliesItsLoopAndLightsUpAtTheEndOfItsCycle()
	{
		// The crossfade at 2.03 is to the 2.5 s stop_smooking clip, so the loop queued behind it
		// starts about 2.5 s later, at 4.57.
		List<string> lines = Run("found eagle;wait 2;tap 1780 140;wait 12;tap 1780 140;wait 15");
		InOrder(lines, "2.03 eagle: crossfades to stop_smooking", "eagle cigarettes: hidden", "eagle: sound bald eagle call starts",
			"4.57 eagle: starts loop - Queued Clone", "eagle: sound eagle flight starts looping", "14.07 eagle: queues start_smooking",
			"16.57 eagle: starts start_smooking - Queued Clone", "eagle lighter flame: emission on",
			"eagle: sound smoking starts looping", "eagle: starts smooking - Queued Clone", "GUI: button smoke_off");
		// This line is looked for on standard error, not in Engine.Out.
		Assert.Contains("+(loop - Queued Clone)", log);
	}

	[Fact]
	public void MummyDrinksFromTheCamelsJarAndDances()
	{
		// The mummy's sounds come through the AR camera source, and the camel's walk comes between
		// stretch_the_back and take_the_jar.
		List<string> lines = Run("found mummy;wait 2;tap 1780 140;wait 40;tap 1780 140;wait 15");
		InOrder(lines, "AR camera: sound putting down cigarettes starts", "sarcophagus: plays open",
			"mummy: starts jump_off_the_package", "mummy: starts stretch_the_back", "camel: crossfades to walk",
			"mummy: starts magic", "camel: crossfades to stay", "mummy: crossfades to take_the_jar",
			"mummy: starts drink", "AR camera: sound drinking starts", "camel: crossfades to walk",
			"mummy: crossfades to dance", "AR camera: sound dance music starts looping", "GUI: button smoke_on",
			"camel: crossfades to stay", "mummy: crossfades to jump_on_the_package", "sarcophagus: crossfades to close",
			"mummy: plays stay", "mummy left smoke: emission on", "AR camera: sound smoking starts looping", "GUI: button smoke_off");
	}
}
