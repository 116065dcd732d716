using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test plays on its own prefs file, with the scene the example builds.</summary>
public abstract class GameTest : IDisposable
{
	readonly string prefs = Path.GetTempFileName();
	protected Session session;

	protected GameTest()
	{
		CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		File.Delete(prefs);
		PlayerPrefs.FilePath = prefs;
		Social.Clear();
		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
		UnityEngine.Random.InitState(7);
	}

	public void Dispose() => File.Delete(prefs);

	protected static MoneyController Money => MoneyController.Instance;
	protected static StateController State => StateController.Instance;
	protected static GameController Game => GameController.Instance;
	protected static UIController UI => UIController.Instance;
	protected static TutorialController Tutorial => TutorialController.Instance;
	protected static ModalPanelController Modal => ModalPanelController.Instance;
	protected static string Dialog => Modal.modalPanelObject.activeSelf ? Modal.title.text + " - " + Modal.question.text : "";

	/// <summary>Starts the app on this test's prefs, then runs the first commands (on a new game: decline the tutorial).</summary>
	protected void Open(string first = "click ok")
	{
		session = new Session();
		Run("wait 1;" + first);
	}

	protected void Reopen(string first = "")
	{
		Run("quit");
		Open(first);
	}

	/// <summary>Runs commands separated by ';' and returns what they printed.</summary>
	protected string Run(string commands)
	{
		string output = string.Join("\n", commands.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0).SelectMany(session.Run));
		Assert.DoesNotContain("Exception", output);
		return output;
	}

	protected void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; !done() && t < seconds; t += 0.1f) Run("wait 0.1");
		Assert.True(done());
	}

	/// <summary>Writes a save slot as the game reads it, from that slot or another.</summary>
	protected static void EditSave(string slot, Action<SaveClass> edit, string from = null)
	{
		var sc = JsonUtility.FromJson<SaveClass>(PlayerPrefs.GetString((from ?? slot).EncryptDecrypt()).EncryptDecrypt());
		edit(sc);
		PlayerPrefs.SetString(slot.EncryptDecrypt(), JsonUtility.ToJson(sc).EncryptDecrypt());
		PlayerPrefs.Save();
	}
}
