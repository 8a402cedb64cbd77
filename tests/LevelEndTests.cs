/*
 * Opens LevelEnd through Program.Open, sends it button messages and asserts what the scene then
 * shows: texts, clips, positions, button states, the camera, the banner, sound, and which scene or
 * link was asked for. The constructor resets PlayerPrefs and the static inputs to an online
 * English phone on level 8 with two stars, not wrecked, and tests change them before Open. Send
 * lets one frame of game time pass after each message. These inputs are static and shared, so the
 * assembly turns off parallel tests.
 */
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
		// Not an iPad, so Game.isIpad is false until a test changes it.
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
		// Reads the renderer only; since Find makes a missing object with its renderer on, a name
		// never touched reads as shown.
		return GameObject.Find(name).renderer.enabled;
	}

	static bool Enabled (string name)
	{
		// GetComponent adds a missing button, which starts enabled.
		return GameObject.Find(name).GetComponent<tk2dButton>().enabled;
	}

	static bool PurchaseButtonsEnabled ()
	{
		return Enabled("CloseAR") && Enabled("RestorePurchasesAR") && Enabled("GetAR") && Enabled("btnCloseLoveUs") && Enabled("RestorePurchases") && Enabled("RemoveAdsButton");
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
		// Level 9, the one after LevelNum 8, is saved unlocked;
		// ScoreManager.isNextLevelUnlocked(8) reads this key.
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
		// Open already ran one frame; 55 more frames put it about 1.12 s in with the blink hidden,
		// 35 frames later it shows, and about 2 s after that it is hidden again.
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
		// Records the product id carried by purchaseFailed, which StoreKitManager raises as soon
		// as a purchase is asked for.
		Action<string> failed = id => asked = id;
		StoreKitManager.purchaseFailed += failed;
		PlayerPrefs.SetInt("Level_9_Unlocked", 1);
		Open();
		Send("RemoveAds");
		// Unsubscribed at once: the event is static and would outlive this test.
		StoreKitManager.purchaseFailed -= failed;
		Assert.NotNull(asked);
		Assert.False(Game.IsRemoveAdsPurchased);
		Assert.True(PurchaseButtonsEnabled());

		// The same id is then sent back as validated, and the purchase is expected saved with the
		// OK screen at y 0.
		Send("ReceiptValidatedFor", asked);
		Assert.True(Game.IsRemoveAdsPurchased);
		Assert.Equal(0, Position("PurchaseOKScreen").y);
		Send("PurchaseOK");
		Assert.Equal(8, Position("PurchaseOKScreen").y);
		Assert.True(Enabled("btnNext"));
	}

	[Fact]
	public void RestorePurchase_GivesTheButtonsBack ()
	{
		Open();
		Send("RestorePurchase");
		Assert.True(PurchaseButtonsEnabled());
	}

	/// <summary>
	/// Retry is expected to zero-pad level 8 to Level_08, NextLevel to go from 12 to Level_13 and
	/// from 7 to Level_501, and from driving-school level 501 to DrivingSchool_ipad with
	/// TestNotUnlocked at 502.
	/// </summary>
	[Theory]
	[InlineData("LevelSelect", 8, false, "LevelSelect_ipad")]
	[InlineData("Retry", 8, false, "Level_08")]
	[InlineData("NextLevel", 7, false, "Level_501")]
	[InlineData("NextLevel", 501, true, "DrivingSchool_ipad")]
	[InlineData("NextLevel", 12, false, "Level_13")]
	public void Buttons_AskForTheirScene (string button, int level, bool inDrivingSchool, string scene)
	{
		Play.LevelNum = level;
		Game.isInDrivingSchool = inDrivingSchool;
		Open();
		Send(button);
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.Equal(button == "LevelSelect" ? 0 : 4, screen.transform.position.y);
		if (inDrivingSchool) {
			Assert.Equal(502, Game.TestNotUnlocked);
		}
	}

	[Fact]
	public void Sound_SwapsItsButtonsAndSaves ()
	{
		Open();
		Send("AudioOff");
		Assert.True(Shown("Audio_Off") && Enabled("Audio_Off") && !Shown("Audio_On") && !Enabled("Audio_On"));
		Assert.False(Game.soundsEnabled);
		Send("AudioOn");
		Assert.True(Shown("Audio_On") && Enabled("Audio_On") && !Shown("Audio_Off") && !Enabled("Audio_Off"));
		Assert.True(Game.soundsEnabled);
		// Audio toggles: after AudioOn it turns sound off and the Off sprite is expected shown.
		Send("Audio");
		Assert.False(Game.soundsEnabled);
		Assert.True(Shown("Off"));
	}

	[Theory]
	[InlineData("OurGames", false)]
	[InlineData("FB", true)]
	[InlineData("Twitter", true)]
	[InlineData("RateThisApp", false)]
	public void Links_OpenOnlineAndAlertOffline (string button, bool achievement)
	{
		Open();
		Send(button);
		string phone = Application.openedURL;
		Assert.NotNull(phone);
		// PlayerPrefs were emptied, so FB and Twitter are expected to award a new achievement and
		// leave a popup up.
		Assert.Equal(achievement, !AchievementsManager.IsNoAchShowing);

		// On an iPad each link is expected to differ from the phone's; RateThisApp must use the
		// two GameConstants links.
		SystemInfo.deviceModel = "iPad3,1";
		Send(button);
		Assert.NotEqual(phone, Application.openedURL);
		if (button == "RateThisApp") {
			Assert.Equal(new[] { GameConstants.ITUNES_URL, GameConstants.ITUNES_URL_iPad }, new[] { phone, Application.openedURL });
		}

		Application.openedURL = null;
		Application.internetReachability = NetworkReachability.NotReachable;
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// NativeAlert prints through Debug.Log to the console, so output is caught here and the
		// console restored before any assert can throw.
		Console.SetOut(output);
		Send(button);
		Console.SetOut(console);
		Assert.Null(Application.openedURL);
		Assert.Contains("[No Network]", output.ToString());
	}

	[Fact]
	public void ToggleShare_ShowsThenHidesTheShareButtons ()
	{
		Open();
		Send("ToggleShare");
		// 1.1 s is longer than the 1 s tween, which ends on the event's last point, here its only
		// one.
		Scene.Run(1.1f);
		Assert.Equal(iTweenEvent.GetEvent(GameObject.Find("ShareButtons"), "Show").points[0], Position("ShareButtons"));
		Send("ToggleShare");
		Scene.Run(1.1f);
		Assert.Equal(iTweenEvent.GetEvent(GameObject.Find("ShareButtons"), "Hide").points[0], Position("ShareButtons"));
	}

	[Fact]
	public void RemoveAdsScreen_MovesTheCameraAndFeedbackHidesTheBanner ()
	{
		Open();
		Send("ShowRemoveAdsScreen");
		Assert.Equal(-4, Camera.mainCamera.transform.position.y);
		Send("CloseRemoveAds");
		Assert.Equal(0, Camera.mainCamera.transform.position.y);
		Assert.True(MoPubAndroid.bannerShown);
		Send("Feedback");
		Assert.False(MoPubAndroid.bannerShown);
	}

	[Fact]
	public void GetAutoRepair_PlaysTheInfoAnimationOverAndOver ()
	{
		Open();
		Send("GetAutoRepair");
		Assert.Equal(-7, Camera.mainCamera.transform.position.y);
		Vector3[] path = iTweenPath.GetPath("AR Anim");
		// After 1.4 s the 1 s path tween has ended on its last point; the rest traces the expected
		// loop: smoke, repair animation, fading car, path start, smoke again.
		Scene.Run(1.4f);
		Assert.Equal(path[path.Length - 1], Position("CarSample"));
		Assert.True(Shown("AnimSmoke") && !Shown("AnimRepairAnim"));
		Scene.Run(0.6f);
		Assert.True(Shown("AnimRepairAnim") && !Shown("AnimSmoke"));
		Scene.Run(0.6f);
		Assert.True(GameObject.Find("CarSample").GetComponent<tk2dSprite>().color.a < 1);
		Scene.Run(0.4f);
		Assert.Equal(path[0], Position("CarSample"));
		Scene.Run(1.6f);
		Assert.True(Shown("AnimSmoke"));

		Send("CloseAR");
		Assert.Equal(0, Camera.mainCamera.transform.position.y);
		Assert.True(MoPubAndroid.bannerShown);
	}

	[Fact]
	public void ToggleAutoRepair_FlipsAndSavesOncePurchased ()
	{
		// Buying also turns auto repair on, so the button is expected to show autorepair_on.
		Game.PurchaseAutoRepair(true);
		Open();
		Assert.Equal("autorepair_on", Clip("btnToggleAutoRepair"));
		Send("ToggleAutoRepair");
		Assert.False(Game.AutoRepairActive);
		Assert.Equal("autorepair_off", Clip("btnToggleAutoRepair"));
	}

	[Fact]
	public void PercentageInfo_MovesTheMessageInAndOut ()
	{
		Open();
		Send("PercentageInfo");
		Assert.Equal(new Vector3(0, 0, -1), Position("iMSG"));
		Send("iOK");
		Assert.Equal(new Vector3(4, 4, -1), Position("iMSG"));
	}

	[Fact]
	public void TestLevels_ShowMedalTimeAndCarsParked ()
	{
		Play.LevelNum = 503;
		// 75 s is expected as "01 : 15"; medal_2 is hidden first because a found object starts
		// shown.
		Play.timeTaken = 75;
		GameObject.Find("medal_2").renderer.enabled = false;
		Open();
		Assert.True(Shown("medal_2"));
		Assert.Equal("01 : 15", Text("lblTimeTakenValue"));
		Assert.Equal("You got SILVER!", Text("lblYouGot"));

		// Clears the first screen's objects so the second Open builds its own.
		Scene.Load();
		Play.LevelNum = 510;
		Game.Score = 14;
		Open();
		Assert.Equal("Cars Parked: 14", Text("lblCarsParked"));
	}
}
