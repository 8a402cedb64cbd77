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

	[Fact]
	public void PassedLevel_ShowsItsScoreAndGoldStars ()
	{
		Game.Score = 87.5f;
		Open();
		Assert.Equal("SCORE 87.50%", Text("txtScore"));
		Assert.Equal(new[] { "gold_le", "gold_le", "blank_le" }, new[] { Clip("Star_1"), Clip("Star_2"), Clip("Star_3") });
		Assert.True(Shown("Star_1"));
	}

	[Theory]
	[InlineData(SystemLanguage.English, "LEVEL FAILED")]
	[InlineData(SystemLanguage.German, "DURCHGEFALLEN")]
	public void WreckedLevel_ShowsLevelFailed (SystemLanguage language, string header)
	{
		Game.isWrecked = true;
		Application.systemLanguage = language;
		Open();
		Assert.Equal(header, Text("txtScore"));
		Assert.False(Shown("Star_1") || Shown("Star_2") || Shown("Star_3"));
		Assert.False(Enabled("btnNext"));
	}

	[Fact]
	public void RatePopup_MovesInAndOutAndGivesNextBack ()
	{
		PlayerPrefs.SetInt("Level_9_Unlocked", 1);
		Open();
		Send("RateWithPopup");
		Assert.Equal(0, Position("Rate Us Screen").x);
		Assert.False(Enabled("btnNext") || Enabled("btnFB"));
		Send("CloseRU");
		Assert.Equal(6, Position("Rate Us Screen").x);
		Assert.True(Enabled("btnNext") && Enabled("btnFB"));
	}

	[Fact]
	public void GreenBlink_BlinksThreeTimes ()
	{
		Open();
		Scene.Run(1.1f);
		Assert.False(Shown("greenBlink"));
		Scene.Run(0.7f);
		Assert.True(Shown("greenBlink"));
		Scene.Run(2.05f);
		Assert.False(Shown("greenBlink"));
	}

	[Fact]
	public void RemoveAds_IsNotPaidAndGivesTheButtonsBack ()
	{
		string asked = null;
		Action<string> failed = id => asked = id;
		StoreKitManager.purchaseFailed += failed;
		Open();
		Send("RemoveAds");
		StoreKitManager.purchaseFailed -= failed;
		Assert.NotNull(asked);
		Assert.False(Game.IsRemoveAdsPurchased);
		Assert.True(Enabled("CloseAR") && Enabled("RestorePurchasesAR") && Enabled("GetAR") && Enabled("btnCloseLoveUs") && Enabled("RestorePurchases") && Enabled("RemoveAdsButton"));

		Send("ReceiptValidatedFor", asked);
		Assert.True(Game.IsRemoveAdsPurchased);
		Assert.Equal(0, Position("PurchaseOKScreen").y);
		Send("PurchaseOK");
		Assert.Equal(8, Position("PurchaseOKScreen").y);
	}

	[Fact]
	public void RestorePurchase_GivesTheButtonsBack ()
	{
		Open();
		Send("RestorePurchase");
		Assert.True(Enabled("CloseAR") && Enabled("RestorePurchasesAR") && Enabled("GetAR") && Enabled("btnCloseLoveUs") && Enabled("RestorePurchases") && Enabled("RemoveAdsButton"));
	}
}
