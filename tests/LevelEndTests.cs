using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts LevelEnd as the host does, on a new scene, and sends it button messages by name.
public class LevelEndTests
{
	LevelEnd screen;

	public LevelEndTests ()
	{
		Scene.Load();
		PlayerPrefs.DeleteAll();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Application.systemLanguage = SystemLanguage.English;
		Application.openedURL = Application.loadedLevelName = null;
		SystemInfo.deviceModel = "iPhone5,2";
		Game.isWrecked = false;
		Play.LevelNum = 8;
		Play.currentLevelStars = 2;
	}

	void Open ()
	{
		screen = Program.Open();
	}

	void Send (string button, object value = null)
	{
		screen.gameObject.SendMessage(button, value);
		Scene.Run(Scene.step);
	}

	static bool Shown (string name)
	{
		return GameObject.Find(name).renderer.enabled;
	}

	static bool Enabled (string name)
	{
		return GameObject.Find(name).GetComponent<tk2dButton>().enabled;
	}

	static string Text (string name)
	{
		return GameObject.Find(name).GetComponent<tk2dTextMesh>().shownText;
	}

	static string Clip (string name)
	{
		return GameObject.Find(name).GetComponent<tk2dAnimatedSprite>().clip;
	}

	static Vector3 Position (string name)
	{
		return GameObject.Find(name).transform.position;
	}

	[Fact]
	public void Start_ShowsTheScore ()
	{
		Play.tempScore = 1234;
		Open();
		Assert.Equal("Score: 1234", Text("lblOrigScore"));
	}
}
