// Does Unity's part for the level-end screen: sets the inputs, registers what the screen's scene would
// hold, starts LevelEnd, sends it button messages, runs frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Registers the "AR Anim" path and three iTween events before the one frame at the end, so
	/// they exist when that frame calls Start on the new LevelEnd and every other unstarted
	/// behaviour.
	/// </summary>
	public static LevelEnd Open ()
	{
		LevelEnd screen = new GameObject("LevelEnd").AddComponent<LevelEnd>();
		iTweenPath.paths["AR Anim"] = new Vector3[] { new Vector3(-3, -7, -2), new Vector3(-1, -7.5f, -2), new Vector3(0, -7, -2) };
		// Playing it moves CarSample along the path and then sends AnimCarCrashed to the screen's
		// object.
		AddEvent("CarSample", "BringCar", iTweenPath.GetPath("AR Anim"), "AnimCarCrashed", screen.gameObject);
		AddEvent("ShareButtons", "Show", new Vector3[] { new Vector3(0, 0.8f, -0.5f) }, null, null);
		AddEvent("ShareButtons", "Hide", new Vector3[] { new Vector3(0, 0, -0.5f) }, null, null);
		// 0.02 / 0.02 rounds to exactly one frame.
		Scene.Run(Scene.step);
		return screen;
	}

	static void AddEvent (string obj, string name, Vector3[] points, string oncomplete, GameObject target)
	{
		iTweenEvent e = GameObject.Find(obj).AddComponent<iTweenEvent>();
		e.tweenName = name;
		e.points = points;
		e.oncomplete = oncomplete;
		e.oncompletetarget = target;
	}

	static void Main (string[] args)
	{
		List<string> buttons = new List<string>();
		foreach (string arg in args) {
			// Split in at most two, so a value keeps any later '='; an argument with no '=' is a
			// button message name.
			string[] input = arg.Split(new char[] { '=' }, 2);
			if (input.Length == 1) {
				buttons.Add(arg);
			} else if (input[0].Contains(".")) {
				Set(input[0], input[1]);
			} else if (input[0].EndsWith("Purchased")) {
				Console.WriteLine("A purchase is made through the store only: " + arg + " is left out");
			} else {
				// E.g. "Level_9_Unlocked=1"; a value that is not an integer makes int.Parse throw.
				PlayerPrefs.SetInt(input[0], int.Parse(input[1]));
			}
		}

		LevelEnd screen = Open();
		Scene.Run(3);
		foreach (string button in buttons) {
			Console.WriteLine("> " + button);
			screen.gameObject.SendMessage(button);
			Scene.Run(3);
		}

		foreach (GameObject o in Scene.objects) {
			// Visible only when the object is active and its renderer is on.
			string line = o.name + " " + o.transform.position + (o.activeSelf && o.renderer.enabled ? " visible" : " hidden");
			foreach (Component c in o.components) {
				if (c is tk2dTextMesh) {
					line += " text=\"" + ((tk2dTextMesh)c).shownText + "\"";
				} else if (c is tk2dButton) {
					line += ((tk2dButton)c).enabled ? " button=on" : " button=off";
				} else if (c is tk2dSprite) {
					// tk2dAnimatedSprite is a tk2dSprite, so this branch prints its clip too; a
					// plain sprite gives only its colour.
					tk2dAnimatedSprite sprite = c as tk2dAnimatedSprite;
					line += (sprite != null ? " clip=" + sprite.clip : string.Empty) + " colour=" + ((tk2dSprite)c).color;
				}
			}
			Console.WriteLine(line);
		}
		Console.WriteLine("camera: " + Camera.mainCamera.transform.position);
		Console.WriteLine("banner: " + (MoPubAndroid.bannerShown ? "shown" : MoPubAndroid.bannerCreated ? "hidden" : "none"));
		Console.WriteLine("scene asked for: " + Application.loadedLevelName);
		Console.WriteLine("address opened: " + Application.openedURL);
	}

	// Type.member=value: a static field or property of a game class or of the engine.
	static void Set (string name, string value)
	{
		string[] parts = name.Split('.');
		// Tried first in LevelEnd's assembly, then as UnityEngine.<name>; e.g.
		// "Application.systemLanguage=German" is parsed as an enum name and "Game.Score=87.5" is
		// converted with the invariant culture, so '.' is the decimal point.
		Type type = typeof(LevelEnd).Assembly.GetType(parts[0]) ?? typeof(Application).Assembly.GetType("UnityEngine." + parts[0]);
		// Only the first public static member with that name is set.
		MemberInfo member = type.GetMember(parts[1], BindingFlags.Public | BindingFlags.Static)[0];
		Type valueType = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
		object v = valueType.IsEnum ? Enum.Parse(valueType, value) : Convert.ChangeType(value, valueType, CultureInfo.InvariantCulture);
		if (member is FieldInfo) {
			((FieldInfo)member).SetValue(null, v);
		} else {
			((PropertyInfo)member).SetValue(null, v);
		}
	}
}
