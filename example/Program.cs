// The start: runs the frames and passes the player's typed input on to the game, as a
// phone would: taps through the camera onto the objects, clicks on buttons, the back key, pauses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays typed commands on one built scene; anything that moves time does so in whole engine frames
/// of Step seconds.
/// </summary>
public class Session
{
	/// <summary>
	/// "wait 2" runs Math.Round(2 / Step) = 60 frames, and "wait 0.5" runs 15.
	/// </summary>
	public const float Step = 1f / 30;
	public const string Commands = "tap [NAME] [TIMES] | click NAME [TIMES] | scroll NAME | back | wait SECONDS | pause | resume | quit | help";
	public readonly Scene Scene;
	/// <summary>
	/// Paused is set by pause and quit and cleared by resume; Quit is set only by quit and ends the
	/// loop in Main.
	/// </summary>
	public bool Paused, Quit;

	public Session()
	{
		Scene = Scene.Build();
	}

	/// <summary>Runs one typed command and returns what was printed: the game's log, then the status.</summary>
	public List<string> Run(string line)
	{
		var output = new StringWriter();
		var console = Console.Out;
		// The game's console writes during the command are captured here; finally restores the
		// real console even when the command throws.
		Console.SetOut(output);
		try
		{
			Do(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e)
		{
			Console.WriteLine("Exception: " + e);
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0).ToList();
	}

	void Do(string[] words)
	{
		string command = words.Length > 0 ? words[0].ToLowerInvariant() : "";
		// The count is the last word when it parses as an integer, else 1: "tap Car 3" gives 3,
		// "tap Car" gives 1.
		int times = words.Length > 1 && int.TryParse(words[^1], out int n) ? n : 1;
		// An integer second word is a count, not a name: "tap 3" leaves name null and taps the sky
		// three times.
		string name = words.Length > 1 && !int.TryParse(words[1], out _) ? words[1] : null;
		// While paused, every other command is refused here and no status follows.
		if (Paused && command != "resume" && command != "wait" && command != "quit" && command != "help" && command != "")
		{
			Console.WriteLine("The app is paused: resume first.");
			return;
		}
		switch (command)
		{
			case "":
				break;
			case "tap":
				// Stops at the first failed tap, so a missing target is reported once.
				for (int i = 0; i < times && Tap(name); i++) { }
				break;
			case "click":
				for (int i = 0; i < times; i++)
				{
					// Stops at the first refusal; a frame follows each click so the game reacts
					// before the next one.
					if (!Click(name, i)) break;
					Frame();
				}
				break;
			case "scroll":
				// Only a visible Slider whose name ends in "List" scrolls, and it jumps to its
				// other end: 1 becomes 0, 0 becomes 1.
				var list = Scene.Control(name ?? "") as Slider;
				if (list == null || !list.name.EndsWith("List") || !Scene.Visible(list))
					Console.WriteLine("No list named " + name + " on screen.");
				else
					list.value = list.value > 0.5f ? 0 : 1;
				Frame();
				break;
			case "back":
				Input.SetKey(KeyCode.Escape, true);
				Frame();
				Input.SetKey(KeyCode.Escape, false);
				Frame();
				break;
			case "wait":
				// The invariant culture reads "0.5" the same on every locale; a missing or
				// unreadable number waits 1 second.
				float seconds = words.Length > 1 && float.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float s) ? s : 1;
				// A paused app gets no frames, so only real time passes.
				if (Paused)
					Thread.Sleep(TimeSpan.FromSeconds(seconds));
				else
					for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
				break;
			case "pause":
				Engine.SendApplicationPause(true);
				Paused = true;
				break;
			case "resume":
				Engine.SendApplicationPause(false);
				Paused = false;
				Frame();
				break;
			case "quit":
				// A phone pauses the app before closing it, which saves the game.
				if (!Paused) Engine.SendApplicationPause(true);
				Paused = Quit = true;
				Console.WriteLine("Quit.");
				return;
			case "help":
				Console.WriteLine("Commands: " + Commands);
				// Tappable means an active, non-prefab collider off layer 2, where Scene puts the
				// acceleration zones, whose centre projects onto the screen; each name is listed
				// once.
				Console.WriteLine("On screen to tap: " + string.Join(", ", Scene.All<BoxCollider>().Where(b => b.gameObject.activeInHierarchy && !Scene.IsPrefab(b.gameObject) && b.gameObject.layer != 2 && OnScreen(Center(b)))
					.Select(b => b.gameObject.name).Distinct()));
				Console.WriteLine("To click: " + string.Join(", ", Scene.All<Selectable>().Where(c => !(c is Slider) && Scene.Visible(c)).Select(c => c.gameObject.name)));
				var lists = Scene.All<Slider>().Where(c => c.name.EndsWith("List") && Scene.Visible(c)).Select(c => c.gameObject.name).ToList();
				if (lists.Count > 0) Console.WriteLine("To scroll: " + string.Join(", ", lists));
				return;
			default:
				Console.WriteLine("Unknown command. " + Commands);
				return;
		}
		// Printed after tap, click, scroll, back, wait, pause, resume and a blank line; the other
		// commands return before it.
		Status();
	}

	// An enum value by its first declared name (TutorialSteps.Greetings rather than its alias).
	static string Name(Enum value) => value.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)
		.First(f => f.GetValue(null).Equals(value)).Name;

	static void Frame() => Engine.RunFrame(Step);

	static Vector3 Center(BoxCollider b) => b.transform.TransformPoint(b.center);

	static bool OnScreen(Vector3 world)
	{
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// z > 0 keeps points in front of the camera; x and y must fall inside the pixel rectangle,
		// edges included.
		return p.z > 0 && p.x >= 0 && p.y >= 0 && p.x <= Camera.main.pixelWidth && p.y <= Camera.main.pixelHeight;
	}

	/// <summary>A finger on the object (or, with no name, on the empty sky at the top of the screen): press one frame, lift the next.</summary>
	bool Tap(string name)
	{
		Camera camera = Camera.main;
		Vector3 point = new Vector3(camera.pixelWidth / 2f, camera.pixelHeight - 1, 0);
		if (name != null)
		{
			// Inactive objects and anything under a prefab are never targets, so a hidden object
			// reports as not on screen.
			var target = Scene.All<BoxCollider>().FirstOrDefault(b => b.gameObject.activeInHierarchy && !Scene.IsPrefab(b.gameObject) && string.Equals(b.gameObject.name, name, StringComparison.OrdinalIgnoreCase));
			if (target == null || !OnScreen(Center(target)))
			{
				Console.WriteLine("No " + name + " on screen to tap.");
				return false;
			}
			point = camera.WorldToScreenPoint(Center(target));
			// The press still happens at this screen point; the message only reports that another
			// collider is hit first there.
			if (Physics.Raycast(camera.ScreenPointToRay(point), out RaycastHit hit) && hit.collider.gameObject != target.gameObject)
				Console.WriteLine("The tap lands on " + hit.collider.gameObject.name + ".");
		}
		Input.mousePosition = new Vector3(point.x, point.y, 0);
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		return true;
	}

	bool Click(string name, int done)
	{
		// An empty name matches every control by prefix, so it finds one only when exactly one
		// control exists.
		var control = Scene.Control(name ?? "");
		if (control == null || !Scene.Visible(control))
		{
			Console.WriteLine(control == null ? "No button named " + name + "." : control.name + " cannot be clicked now" + (done > 0 ? " (after " + done + " clicks)." : "."));
			return false;
		}
		// A button runs its listeners and a toggle flips; any other control, such as a slider,
		// counts as clicked and does nothing.
		if (control is Button b) b.onClick.Invoke();
		else if (control is Toggle t) t.isOn = !t.isOn;
		return true;
	}

	/// <summary>One line as the top bar shows it, then the open dialog if any.</summary>
	void Status()
	{
		var ui = UIController.Instance;
		var game = GameController.Instance;
		var tutorial = TutorialController.Instance;
		var camera = CameraMoveController.Instance;
		// Order matters: camera up means the map, down means a building, a running tween means
		// moving, and anything else is the race.
		string view = camera.IsCameraUp ? "map" : camera.IsCameraDown ? "building" : camera.playingTween ? "moving" : "race";
		string line = string.Format("RP {0} ({1}) | money {2} ({3}) | {4} | view {5} | tutorial {6}", ui.ResearchPointsText.text, ui.ResearchPointsPerSecondText.text,
			ui.MoneyText.text, ui.MoneyPerSecondText.text, Name(game.gameState), view, tutorial.showTutorial ? Name(tutorial.currentStep) : "off");
		// Relies on the declared order of GameState: only states after None and before
		// DriveToPaint show race details. A goal of 0.42 prints "42%", and Lap 0 prints lap 1.
		if (game.gameState != GameState.None && game.gameState < GameState.DriveToPaint)
			line += string.Format(" | race {0} goal {1:0}% lap {2}", ui.TimeText.text, ui.GoalProgressBar.value * 100, CarMoveController.Instance.Lap + 1);
		var open = new[] { ui.CarAndGaragePanel, ui.PaintPanel, ui.DynoPanel, ui.AeroPanel, ui.OfficePanel, ui.ShopPanel, ui.PrestigePanel, ui.DriveOfferPanel,
			tutorial.optionsPanel, ui.DriveOffer, ui.AdOffer, ui.BuyOffer, ui.RateOffer, ui.ResetBonusOffer, game.everyDayBonus }.Where(g => g.activeInHierarchy).ToList();
		if (open.Count > 0) line += " | open " + string.Join(", ", open.Select(g => g.name));
		Console.WriteLine(line);
		var modal = ModalPanelController.Instance;
		if (modal.modalPanelObject.activeSelf)
		{
			string dialog = "Dialog: " + modal.title.text + " - " + modal.question.text;
			if (modal.RPPlace.activeSelf) dialog += " [RP " + modal.RPText.text + "]";
			if (modal.MoneyPlace.activeSelf) dialog += " [money " + modal.MoneyText.text + "]";
			var buttons = new Selectable[] { modal.yesButton, modal.noButton, modal.OKButton, modal.realMoneyButton }.Where(c => c.gameObject.activeInHierarchy)
				.Select(c => (c == modal.OKButton ? "OK \"" + modal.OKButtonText.text + "\"" : c == modal.realMoneyButton ? "realMoney " + modal.RealMoneyText.text : c.name)
					+ (Scene.Visible(c) ? "" : " (disabled)"));
			Console.WriteLine(dialog + " | buttons: " + string.Join(", ", buttons));
		}
	}
}

public static class Program
{
	public static void Main()
	{
		var session = new Session();
		Console.WriteLine("Commands: " + Session.Commands);
		// One second of frames lets the scene start before any input is read.
		foreach (string l in session.Run("wait 1")) Console.WriteLine(l);
		while (!session.Quit)
		{
			// End of input counts as quit, which pauses the app first.
			string line = Console.ReadLine() ?? "quit";
			// Piped commands are echoed so the transcript shows each one before its output.
			if (Console.IsInputRedirected) Console.WriteLine("> " + line);
			foreach (string l in session.Run(line)) Console.WriteLine(l);
		}
	}
}
