using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Soomla.Profile;
using Soomla.Store;
using UnityEngine;

/// <summary>
/// The game started as Player starts it (its scenes, prefabs and settings) on a fresh engine and
/// a new PlayerPrefs folder, driven by Player's own commands.
/// </summary>
public class Session
{
	private readonly StringWriter output = new StringWriter();
	private readonly Commands commands;
	public readonly string prefs;

	public Session(string view = null, string scene = "Home", string server = null, string facebook = null, string prefsFolder = null, string config = null)
	{
		Engine.Reset();
		// As in a new process: the plug-ins' listeners of earlier sessions (destroyed managers) and
		// their sign-in are dropped.
		Facebook.Unity.FB.LogOut();
		foreach (FieldInfo field in typeof(StoreEvents).GetFields().Concat(typeof(ProfileEvents).GetFields()))
		{
			field.SetValue(null, ((Delegate)field.GetValue(null)).GetInvocationList()[0]);
		}
		if (Debug.Sink == Console.Error)
		{
			Debug.Sink = TextWriter.Null;
		}
		// A new process would load the config tables afresh.
		Singleton<ConfigManager>.instance.Init();
		prefs = prefsFolder ?? Path.Combine(Path.GetTempPath(), "candy-test-" + Guid.NewGuid().ToString("N"));
		Program.Start(prefs, view, scene, server, facebook, config);
		commands = new Commands(output);
	}

	/// <summary>Runs the commands and gives what they printed.</summary>
	public string Do(params string[] lines)
	{
		output.GetStringBuilder().Clear();
		foreach (string line in lines)
		{
			commands.Execute(line);
		}
		return output.ToString();
	}

	/// <summary>Closes the dialogs that a first start opens (offline notice, Facebook suggestion).</summary>
	public Session Dismiss()
	{
		while (DialogManager.instance.isHaveDialog())
		{
			DialogManager.Hide();
		}
		return this;
	}
}
