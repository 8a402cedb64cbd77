/*
 * Checks Game's settings, purchases and banner, the locale mapping, level unlocks and achievement
 * popups on the in-memory engine. xUnit builds a new instance for each test, so the constructor
 * empties the scene and PlayerPrefs every time.
 */
using UnityEngine;
using Xunit;

// The rules of the game's own classes that the level-end screen rests on.
public class GameTests
{
	public GameTests ()
	{
		Scene.Load();
		PlayerPrefs.DeleteAll();
	}

	[Fact]
	public void SettingsAndPurchases_DefaultAndReadBack ()
	{
		Assert.True(Game.soundsEnabled);
		Assert.False(Game.AutoRepairPurchased || Game.AutoRepairActive || Game.IsRemoveAdsPurchased);
		Game.CreateBanner();
		Assert.True(MoPubAndroid.bannerCreated);

		// Saving 0 sets the volume to 0 at once; toggling saves 1 and restores it.
		Game.soundsEnabled = false;
		Assert.False(Game.soundsEnabled);
		Assert.Equal(0, AudioListener.volume);
		Game.ToggleSounds();
		Assert.Equal(1, AudioListener.volume);

		Game.PurchaseAutoRepair(true);
		Assert.True(Game.AutoRepairPurchased && Game.AutoRepairActive);
		Game.RemoveAdsIsPurchased();
		Assert.True(Game.IsRemoveAdsPurchased);
		Assert.False(MoPubAndroid.bannerCreated);
		// With ads removed, CreateBanner no longer makes one.
		Game.CreateBanner();
		Assert.False(MoPubAndroid.bannerCreated);
	}

	[Theory]
	[InlineData(SystemLanguage.German, "de")]
	[InlineData(SystemLanguage.Japanese, "ja")]
	[InlineData(SystemLanguage.English, "")]
	public void Locale_KeysTheMessages (SystemLanguage language, string locale)
	{
		Application.systemLanguage = language;
		Assert.Equal(locale, Intro.Locale);
	}

	[Fact]
	public void Unlock_FollowsTheSavedProgress ()
	{
		PlayerPrefs.SetInt("Level_9_Unlocked", 1);
		Assert.True(ScoreManager.IsLevelUnlocked(9) && ScoreManager.isNextLevelUnlocked(8));
		Assert.False(ScoreManager.IsLevelUnlocked(10) || ScoreManager.isNextLevelUnlocked(9));
	}

	[Fact]
	public void Achievements_AreAwardedOnceAndShowAPopupForAWhile ()
	{
		AchievementsManager.WeLIKE();
		Assert.False(AchievementsManager.IsNoAchShowing);
		// 3.1 s is 155 frames, passing the 3 s that the popup lasts.
		Scene.Run(3.1f);
		Assert.True(AchievementsManager.IsNoAchShowing);
		// Already saved as 1, so no new popup.
		AchievementsManager.WeLIKE();
		Assert.True(AchievementsManager.IsNoAchShowing);

		AchievementsManager.DontShowAnyMore();
		// Saved as awarded, but with popups turned off it shows none.
		AchievementsManager.ChirpChirp();
		Assert.True(AchievementsManager.IsNoAchShowing);
	}
}
