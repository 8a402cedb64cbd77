/*
 * Runs the end-of-level screen. Start reads the static Play and Game state to fill in the score,
 * stars, medal and win or lose header, shows or hides the purchase buttons, and subscribes to the
 * store events that OnDisable later removes. Button handlers then load scenes, open share pages,
 * toggle sound, or move the main camera to one of two purchase panels (y -4 or -7). A purchase
 * goes from RemoveAds or BuyAR to the store, then to ValidateReceipt, and on a server reply of "1"
 * to ReceiptValidatedFor. The restoring flag, set when each request starts, decides whether a
 * confirmation overlay follows the unlock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelEnd : MonoBehaviour
{
	/// <summary>
	/// Flipped by ToggleShare to pick the Show or Hide tween of the share buttons.
	/// </summary>
	private bool isShareOn;
	/// <summary>
	/// Set by Feedback and cleared by CloseFeedbackView; nothing else in this class reads it.
	/// </summary>
	private bool isfeedbackViewOpen;
	public GUISkin myskin;
	/// <summary>
	/// Cached in Start from the lblHeader object.
	/// </summary>
	private Renderer lblHeader;
	private string levelstate = string.Empty;
	private string feedback = string.Empty;
	private string emailString = string.Empty;
	/// <summary>
	/// True only after RestorePurchase until the next purchase request clears it. While true,
	/// ReceiptValidatedFor unlocks the product without showing a confirmation overlay.
	/// </summary>
	private bool restoring;
	/// <summary>
	/// Cleared in Start and RestorePurchase, and set once when a restore finishes.
	/// </summary>
	private bool restoreAlertShown;
	/// <summary>
	/// Maps a locale key to a pair: index 0 is the lose header and index 1 is the win header. The
	/// empty key is the default. The ja and zh-hans pairs are empty because those locales show
	/// ready-made text objects instead.
	/// </summary>
	private Dictionary<string, IList<string>> msgs;
	/// <summary>
	/// Opacity shared by the car sample and its panel. The fade coroutines step it by 0.2 between 0
	/// and 1, and it starts at 1.
	/// </summary>
	private float animAlpha = 1;
	/// <summary>
	/// Counts finished blinks. BlinkButton restarts itself while the count is below 3, and nothing
	/// resets it, so the button blinks three times per screen.
	/// </summary>
	private int blinkCounter;
	/// <summary>
	/// Set the first time GetAutoRepair runs so the looping auto-repair animation is started only
	/// once. No code in this class clears it.
	/// </summary>
	private bool isInfoAnimPLaying;
	/// <summary>
	/// Holds "RA" while the remove-ads panel is open, "AR" while the auto-repair panel is open, and
	/// empty otherwise.
	/// </summary>
	private string currentScreen;
	
	/// <summary>
	/// Clears restoring and, on the iPad layout, shifts two objects through Game.CorrectPosition by
	/// fixed offsets.
	/// </summary>
	private void CheckIfIPad()
	{
		restoring = false;
		
		if (Game.isIpad){
			Game.CorrectPosition(GameObject.Find("OurGames"), -1.4f);
			Game.CorrectPosition(GameObject.Find("btnCloseLoveUs"), 1.2f);
		}
	}

	/// <summary>
	/// Waits 0.75 s, shows the green highlight for 0.25 s, then hides it. It restarts by name so
	/// that StopCoroutine("BlinkButton") in GetAutoRepair can stop it; stopping by name only
	/// affects coroutines started by name.
	/// </summary>
	private IEnumerator BlinkButton ()
	{
		yield return new WaitForSeconds(0.75f);

		GameObject.Find("greenBlink").renderer.enabled = true;

		yield return new WaitForSeconds(0.25f);
		GameObject.Find("greenBlink").renderer.enabled = false;

		// Pre-increment: the counter goes 1 and 2 (restart each time), then 3, which ends the
		// chain.
		if ( ++blinkCounter < 3 ) {
			StartCoroutine("BlinkButton");
		}
	}

	/// <summary>
	/// Puts the car at the first point of the "AR Anim" path, then fades it in. The fade-in ends by
	/// playing BringCar, and the crash and repair callbacks end in a fade-out that calls this
	/// method again, so the animation loops indefinitely.
	/// </summary>
	private void PlayARInfoAnim () 
	{
		GameObject.Find("CarSample").transform.position = iTweenPath.GetPath("AR Anim")[0];
		StartCoroutine(FadeInCarAndPanel());
	}
	
	/// <summary>
	/// Builds the whole screen once from the static results of the level just played.
	/// </summary>
	private void Start ()
	{
		tk2dTextMesh scoreText = GameObject.Find("lblOrigScore").GetComponent<tk2dTextMesh>();
		scoreText.text = string.Format("Score: {0}", Play.tempScore);
		scoreText.Commit();
		
		// Levels 501 to 510 bring the TestObjects group to x 0 and park NormalLevels at x 10;
		// other levels do the reverse. A wrecked car moves neither group.
		if (!Game.isWrecked) {
			if (Play.LevelNum > 500 && Play.LevelNum < 511 ) {
				GameObject.Find( "NormalLevels").transform.position = new Vector3(10, 0, -0.01f);
				GameObject.Find( "TestObjects").transform.position = new Vector3(0, 0, -0.01f);

				if( Play.currentLevelStars > 0 ) {
					GameObject.Find("medal_" + Play.currentLevelStars).renderer.enabled = true;
					tk2dTextMesh timeText = GameObject.Find("lblTimeTakenValue").GetComponent<tk2dTextMesh>();
					// The cast applies to Play.timeTaken before the division, so this is integer
					// minutes and seconds. For example, 125.7 s becomes 125, which gives "02 :
					// 05".
					timeText.text = string.Format("{0:00} : {1:00}", (int)Play.timeTaken/60, (int)Play.timeTaken % 60);
					timeText.Commit();
				}
			} else {
				GameObject.Find("TestObjects").transform.position = new Vector3(10, 0, -0.01f);
				GameObject.Find( "NormalLevels").transform.position = new Vector3(0, 0, -0.01f);
			}
		}
		
		// WaitForSeconds runs on scaled time, so the blink and fade coroutines would stall if the
		// level had left the time scale at 0.
		Time.timeScale = 1f;

		restoreAlertShown = false;
		// Intro.Locale must be one of these keys, because the indexer lookups below throw on a
		// missing key.
		msgs = new Dictionary<string, IList<string>>();
		msgs.Add(string.Empty, new List<string> { "LEVEL FAILED", "AWESOME!" });
		msgs.Add("de", new List<string> { "DURCHGEFALLEN", "SUPER!" });
		msgs.Add("es", new List<string> { "NIVEL NO SUPERADO", "¡INCREÍBLE!" });
		msgs.Add("fr", new List<string> { "NIVEAU PERDU", "SUPER!" });
		msgs.Add("it", new List<string> { "LIVELLO NON RIUSCITO", "MAGNIFICO!" });
		msgs.Add("ja", new List<string> { string.Empty, string.Empty });
		msgs.Add("zh-hans", new List<string> { string.Empty, string.Empty });
		
		CheckIfIPad();

		// Exactly one of the two sound buttons is visible and clickable, matching
		// Game.soundsEnabled. AudioOn and AudioOff keep this pairing.
		GameObject.Find("Audio_Off").renderer.enabled = !Game.soundsEnabled;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !Game.soundsEnabled;
		
		GameObject.Find("Audio_On").renderer.enabled = Game.soundsEnabled;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = Game.soundsEnabled;
		
		// Once owned, the buy button is moved away and disabled, and the toggle shows the current
		// on/off state. Otherwise the buy button blinks to draw attention.
		if (Game.AutoRepairPurchased) {
			GameObject.Find("btnGetAutoRepair").transform.Translate(100, 100, 100);
			GameObject.Find("btnGetAutoRepair").renderer.enabled = false;
			GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = false;
			GameObject.Find("btnToggleAutoRepair").renderer.enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_" + (Game.AutoRepairActive ? "on" : "off"));
		} else {
			StartCoroutine("BlinkButton");
		}

		if (Game.IsRemoveAdsPurchased) {
			GameObject.Find("btnRemoveAdsNewAR").transform.Translate(100, 200, 400);
		}
		
		lblHeader = GameObject.Find("lblHeader").renderer;
			
		// These subscriptions must stay matched by the removals in OnDisable. The events are
		// static and would otherwise keep calling this component after its scene unloads.
		StoreKitManager.purchaseSuccessful += HandleStoreKitManagerpurchaseSuccessful;
		StoreKitManager.purchaseFailed += HandleStoreKitManagerpurchaseFailed;
		StoreKitManager.purchaseCancelled += HandleStoreKitManagerpurchaseCancelled;
		StoreKitManager.restoreTransactionsFailed += HandleStoreKitManagerrestoreTransactionsFailed;
		StoreKitManager.restoreTransactionsFinished += HandleStoreKitManagerrestoreTransactionsFinished;
		
		Game.CheckSounds();
		Game.CreateBanner();
		MoPubAndroid.hideBanner(true);
		
		// SUCCESS
		#region success
		
		var scoreBig = GameObject.Find("txtScore").GetComponent<tk2dTextMesh>();
		var scoreBig2 = GameObject.Find("txtScore_2").GetComponent<tk2dTextMesh>();
		var lblYouGot = GameObject.Find("lblYouGot").GetComponent<tk2dTextMesh>();
		var star1 = GameObject.Find("Star_1").GetComponent<tk2dAnimatedSprite>();
		var star2 = GameObject.Find("Star_2").GetComponent<tk2dAnimatedSprite>();
		var star3 = GameObject.Find("Star_3").GetComponent<tk2dAnimatedSprite>();
		var noOfStars = Play.currentLevelStars;

		// Each star is gold if its index is within the star count. For example, 2 stars gives
		// Star_1 and Star_2 gold and Star_3 blank.
		for (int i = 1; i <= 3; i++) {
			GameObject star = GameObject.Find("Star_" + i);
			if (noOfStars >= i) {
				star.GetComponent<tk2dAnimatedSprite>().Play("gold_le");
			} else {
				star.GetComponent<tk2dAnimatedSprite>().Play("blank_le");
			}
		}
		
		Debug.Log(string.Format("Stars are: {0}, Level Num: {1}, Launch Count: {2}", noOfStars, Play.LevelNum, Game.LaunchCount));
		
		// Levels 1 to 4 always show the win header with three gold stars. From level 5 on, the
		// screen shows either the percentage score or the failure state.
		if (Play.LevelNum > 4) {
			if (!Game.isWrecked) {
				// 500+ are test levels
				if (Play.LevelNum > 500 && Play.LevelNum < 510 && noOfStars > 0) {
					// The star count picks the medal: 1 gives BRONZE, 2 SILVER, 3 GOLD. Level 510
					// falls outside this range and is handled at the end of Start.
					string[] medals = new string[] {"BRONZE", "SILVER", "GOLD"};
					lblYouGot.renderer.enabled = true;
					lblYouGot.text = "You got " + medals[noOfStars - 1] + "!";
					lblYouGot.Commit();
				}
				// Two integer digits and two decimals, so a score of 7.5 reads "SCORE 07.50%".
				scoreBig.text = "SCORE " + string.Format("{0:00.00}%", Game.Score);
				scoreBig2.text = "SCORE " + string.Format("{0:00.00}%", Game.Score);
				
				levelstate = "Win";
			} else {
				scoreBig.text = msgs[Intro.Locale][0];
				
				star1.renderer.enabled = false;
				star2.renderer.enabled = false;
				star3.renderer.enabled = false;
				levelstate = "Lose";
	
				GameObject.Find("lblTryAutoRepair").renderer.enabled = true;
				// Raises the lose header by 0.2; the ja and zh-hans replacement objects get the
				// same raise.
				scoreBig.transform.Translate(0, 0.2f, 0);
				
				// For ja and zh-hans the empty header text is hidden and a ready-made text object
				// is shown in its place. For it and es the header is scaled to 85%.
				switch (Intro.Locale) {
					case ("ja"):
						scoreBig.renderer.enabled = false;
						GameObject.Find("txtLose_ja").renderer.enabled = true;
						GameObject.Find("txtLose_ja").transform.Translate(0, 0.2f, 0);
						break;
					case ("zh-hans"):
						scoreBig.renderer.enabled = false;
						GameObject.Find("txtLose_zh-hans").renderer.enabled = true;
						GameObject.Find("txtLose_zh-hans").transform.Translate(0, 0.2f, 0);
						break;
					case ("it"):
						scoreBig.transform.localScale = new Vector3(0.85f, 0.85f, 1);
						break;
					case ("es"):
						scoreBig.transform.localScale = new Vector3(0.85f, 0.85f, 1);
						break;
				}

				// Only a failed level greys out and disables Next while the next level is locked.
				// The confirmation and rate-popup handlers apply the same unlock check when they
				// re-enable it.
				GameObject.Find("btnNext").GetComponent<tk2dSprite>().color = ScoreManager.isNextLevelUnlocked(Play.LevelNum) ? Color.white : Color.gray;
				GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = ScoreManager.isNextLevelUnlocked(Play.LevelNum);
			}
			
		} else {
			
			scoreBig.text = msgs[Intro.Locale][1];
	
			star1.Play("gold_le");
			star2.Play("gold_le");
			star3.Play("gold_le");
			
			levelstate = "Win";
			
			switch (Intro.Locale) {
			case ("ja"):
				scoreBig.renderer.enabled = false;
				GameObject.Find("txtWin_ja").renderer.enabled = true;
				break;
			case ("zh-hans"):
				scoreBig.renderer.enabled = false;
				GameObject.Find("txtWin_zh-hans").renderer.enabled = true;
				break;
			}
		}
		// tk2d text meshes only show new text after Commit, so both meshes must be committed after
		// every text change above.
		scoreBig.Commit();
		scoreBig2.Commit();
		
		// The new-high-score badge only appears next to a percentage score, that is, for level 5
		// or above and not wrecked.
		GameObject.Find("NewHS").renderer.enabled = Game.isNewHighScore && Play.LevelNum > 4 && !Game.isWrecked; 

		#endregion
		
		// END SUCCESS

		if (Game.IsRemoveAdsPurchased) {
			GameObject.Find("RemoveAds").transform.Translate(100, 0, 0);
			GameObject.Find("btnLove").transform.Translate(10, 0, 0);
		}

		// The i_1 object is removed whenever no percentage score is shown.
		if( Play.LevelNum < 5 || Game.isWrecked ) {
			GameObject.Find("i_1").SetActive(false);
		}
		
		// Level 510 runs after the earlier group placement and overrides it. It shows only the SPC
		// group, uses Game.Score as a count of cars parked, and shows its own high-score badge.
		if( Play.LevelNum == 510) {
			GameObject.Find("NormalLevels").transform.position = new Vector3(10, 0, -0.01f);
			GameObject.Find("TestObjects").transform.position = new Vector3(10, 0, -0.01f);
			GameObject.Find( "SPC").transform.position = new Vector3(0, 0, -0.01f);
			
			var carstext = GameObject.Find("lblCarsParked").GetComponent<tk2dTextMesh>();
			carstext.text = string.Format("Cars Parked: {0}", Game.Score);
			carstext.Commit();
			
			GameObject.Find("lblTryAutoRepair").renderer.enabled = false;
			GameObject.Find("NewHS_2").renderer.enabled = Game.isNewHighScore;
		}
	}
	
	private void OnDisable ()
	{
		StoreKitManager.purchaseSuccessful -= HandleStoreKitManagerpurchaseSuccessful;
		StoreKitManager.purchaseFailed -= HandleStoreKitManagerpurchaseFailed;
		StoreKitManager.purchaseCancelled -= HandleStoreKitManagerpurchaseCancelled;
		StoreKitManager.restoreTransactionsFailed -= HandleStoreKitManagerrestoreTransactionsFailed;
		StoreKitManager.restoreTransactionsFinished -= HandleStoreKitManagerrestoreTransactionsFinished;
	}
	
	/// <summary>
	/// Every scene change first calls AchievementsManager.DontShowAnyMore.
	/// </summary>
	private void LevelSelect ()
	{
		AchievementsManager.DontShowAnyMore();
		Application.LoadLevel("LevelSelect_ipad");
	}
	
	/// <summary>
	/// Slots test levels between normal levels. Levels 7, 14, 21 and 28 lead to tests 501 to 504,
	/// and test 50x leads back to the next normal level. In driving-school mode, a test leads to
	/// the next test instead, or to the DrivingSchool scene with Game.TestNotUnlocked set if that
	/// test is locked. Level 31 leads to 505. Every other level, 505 included, loads its number
	/// plus one.
	/// </summary>
	private void NextLevel ()
	{
		ShowLoading();
		AchievementsManager.DontShowAnyMore();
		
		switch (Play.LevelNum) {
			case (7):
				// The {0:00} format pads to at least two digits, so 8 gives "Level_08" and 501
				// gives "Level_501".
				Application.LoadLevel(string.Format("Level_{0:00}", 501));
				break;
			case (501):
				if (!Game.isInDrivingSchool) {
					Application.LoadLevel(string.Format("Level_{0:00}", 8));
				} else {
					if (ScoreManager.IsLevelUnlocked(502)) {
						Application.LoadLevel(string.Format("Level_{0:00}", 502));
					} else {
						Game.TestNotUnlocked = 502;
						Application.LoadLevel("DrivingSchool_ipad");
					}
				}
				break;
			case (14):
				Application.LoadLevel(string.Format("Level_{0:00}", 502));
				break;
			case (502):
				if (!Game.isInDrivingSchool) {
					Application.LoadLevel(string.Format("Level_{0:00}", 15));
				} else {
					if (ScoreManager.IsLevelUnlocked(503)) {
						Application.LoadLevel(string.Format("Level_{0:00}", 503));
					} else {
						Game.TestNotUnlocked = 503;
						Application.LoadLevel("DrivingSchool_ipad");
					}
				}
				break;
			case (21):
				Application.LoadLevel(string.Format("Level_{0:00}", 503));
				break;
			case (503):
				if (!Game.isInDrivingSchool) {
					Application.LoadLevel(string.Format("Level_{0:00}", 22));
				} else {
					if (ScoreManager.IsLevelUnlocked(504)) {
						Application.LoadLevel(string.Format("Level_{0:00}", 504));
					} else {
						Game.TestNotUnlocked = 504;
						Application.LoadLevel("DrivingSchool_ipad");
					}
				}
				break;
			case (28):
				Application.LoadLevel(string.Format("Level_{0:00}", 504));
				break;
			case (504):
				if (!Game.isInDrivingSchool) {
					Application.LoadLevel(string.Format("Level_{0:00}", 29));
				} else {
					if (ScoreManager.IsLevelUnlocked(505)) {
						Application.LoadLevel(string.Format("Level_{0:00}", 505));
					} else {
						Game.TestNotUnlocked = 505;
						Application.LoadLevel("DrivingSchool_ipad");
					}
				}
				break;
			case (31):
				Application.LoadLevel(string.Format("Level_{0:00}", 505));
				break;
			default:
				Application.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum + 1));
				break;
		}
	}

	/// <summary>
	/// Reloads the scene of the level just played, using the same naming as NextLevel.
	/// </summary>
	private void Retry ()
	{
		ShowLoading();
		AchievementsManager.DontShowAnyMore();
		
		Application.LoadLevel(string.Format("Level_{0:00}", Play.LevelNum));
	}
	
	/// <summary>
	/// Moves this object to y 4, keeping x and z, before a scene load starts.
	/// </summary>
	private void ShowLoading ()
	{
		transform.position = new Vector3(transform.position.x, 4, transform.position.z);
	}

	/// <summary>
	/// Like the other link handlers, this opens a page only when some network is reachable, picks
	/// the page by device, and otherwise calls Game.NoNetworkAvailable.
	/// </summary>
	private void OurGames ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (Game.isIpad) {
				Application.OpenURL("http://www.promo.example/ios_promo/pns/parking-frenzy-ipad.html");
			} else {
				Application.OpenURL("http://www.promo.example/ios_promo/pns/parking-frenzy.html");
			}
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	/// <summary>
	/// Acts only when no achievement is showing, and closes the rate popup before opening the store
	/// page.
	/// </summary>
	private void RateThisApp ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			if (AchievementsManager.IsNoAchShowing) {
				CloseRU();
				Application.OpenURL(Game.isIpad ? GameConstants.ITUNES_URL_iPad : GameConstants.ITUNES_URL);
			}
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	private void GameCenter ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	private void OnPlayerAuthed ()
	{
	}
	
	private void OnGCAuthFail (string obj)
	{
	}
	
	/// <summary>
	/// Keeps the banner hidden.
	/// </summary>
	private void ViewControllerDismissed ()
	{
		MoPubAndroid.hideBanner(true);
	}
	
	/// <summary>
	/// Clears restoring so a successful purchase shows the confirmation overlay. The six panel
	/// buttons stay disabled until a purchase callback or ValidateReceipt enables them again, which
	/// blocks a second request. The product id depends on the device.
	/// </summary>
	private void RemoveAds ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			restoring = false;
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
			StoreKitManager.purchaseProduct(Game.isIpad ? "com.ralnovan.parkingfrenzy2hd.removeads" : "com.ralnovan.parkingfrenzy2.removeads");
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	/// <summary>
	/// Opens the remove-ads panel by moving the camera to y -4 and marking a purchase screen as
	/// open.
	/// </summary>
	private void ShowRemoveAdsScreen ()
	{
		AchievementsManager.DontShowAnyMore();
		
		Game.isAnyPurchaseScreenOn = true;
		
		Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x, -4, Camera.mainCamera.transform.position.z);
		
		currentScreen = "RA";
	}
	
	/// <summary>
	/// Returns the camera to y 0, shows the banner again and clears the panel marker.
	/// </summary>
	private void CloseRemoveAds ()
	{
		Game.isAnyPurchaseScreenOn = false;
		
		MoPubAndroid.hideBanner(false);
		Debug.Log("#DEV_Android :: Fetching n Showing Ads");
		Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x, 0, Camera.mainCamera.transform.position.z);
		
		currentScreen = string.Empty;
	}
	
	/// <summary>
	/// Unlocking waits on server validation, which needs a coroutine to await the web request.
	/// </summary>
	private void HandleStoreKitManagerpurchaseSuccessful (string productID, string receipt)
	{
		StartCoroutine(ValidateReceipt(receipt, productID));
	}
	
	/// <summary>
	/// A failed purchase only re-enables the buttons that RemoveAds or BuyAR disabled; a cancelled
	/// one does the same.
	/// </summary>
	private void HandleStoreKitManagerpurchaseFailed (string obj)
	{
		EnableButton("CloseAR");
		EnableButton("RestorePurchasesAR");
		EnableButton("GetAR");
		EnableButton("btnCloseLoveUs");
		EnableButton("RestorePurchases");
		EnableButton("RemoveAdsButton");
	}
	
	private void HandleStoreKitManagerpurchaseCancelled (string obj)
	{
		HandleStoreKitManagerpurchaseFailed(obj);
	}

	/// <summary>
	/// GameObject.Find returns null for a missing name, so every name passed here must exist in the
	/// scene.
	/// </summary>
	private void DisableButton(string bName)
	{
		GameObject.Find(bName).GetComponent<tk2dButton>().enabled = false;
	}
	
	private void EnableButton(string bName)
	{
		GameObject.Find(bName).GetComponent<tk2dButton>().enabled = true;
	}
	
	/// <summary>
	/// Marks the request as a restore and disables the same six buttons. Unlike the purchase
	/// handlers, it does nothing and shows no message when offline.
	/// </summary>
	private void RestorePurchase ()
	{
		restoreAlertShown = false;
		
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			restoring = true;
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
			StoreKitManager.restoreCompletedTransactions();
		}
	}
	
	private void HandleStoreKitManagerrestoreTransactionsFailed (string obj)
	{
		EnableButton("CloseAR");
		EnableButton("RestorePurchasesAR");
		EnableButton("GetAR");
		EnableButton("btnCloseLoveUs");
		EnableButton("RestorePurchases");
		EnableButton("RemoveAdsButton");
		
		Debug.Log("Restore Failed");
	}
	
	/// <summary>
	/// Re-enables the buttons after a restore, whatever products came back.
	/// </summary>
	private void HandleStoreKitManagerrestoreTransactionsFinished ()
	{
		EnableButton("CloseAR");
		EnableButton("RestorePurchasesAR");
		EnableButton("GetAR");
		EnableButton("btnCloseLoveUs");
		EnableButton("RestorePurchases");
		EnableButton("RemoveAdsButton");
		
		if (!restoreAlertShown) {
			restoreAlertShown = true;
		}
		currentScreen = string.Empty;
		
		Debug.Log("Restore Finished");
	}

	IEnumerator ShowRestoreConfirmation (string msg)
	{
		yield return new WaitForSeconds(0.25f);
	}

	/// <summary>
	/// The receipt is URL-escaped, with null treated as empty. The coroutine then yields until the
	/// WWW request finishes.
	/// </summary>
	IEnumerator ValidateReceipt (string base64Receipt, string productID)
	{
		string url = string.Format("https://s01.services.example/ios_validate/validateaction.php?receipt={0}&sandbox={1}", WWW.EscapeURL(base64Receipt ?? string.Empty), 1);
		
		//Prepare the WWW instance:
		WWW req = new WWW(url);
		
		//Wait till its done:
		yield return req;
		//Process the response:
		
		Debug.Log(req.text);
		
		// Only a trimmed reply of "1" unlocks the product. A request error, "0" or any other text
		// changes nothing. The buttons are re-enabled in every case.
		if (req.error != null) {
			
		} else if (req.text.Trim() == "0") {
		} else if (req.text.Trim() == "1") {
			Debug.Log("No error while purchasing");
			ReceiptValidatedFor(productID);
		}
		
		EnableButton("CloseAR");
		EnableButton("RestorePurchasesAR");
		EnableButton("GetAR");
		EnableButton("btnCloseLoveUs");
		EnableButton("RestorePurchases");
		EnableButton("RemoveAdsButton");
	}

	/// <summary>
	/// Accepts either device's product id. The unlock goes through Game, then the purchase buttons
	/// are moved and swapped as in Start, and the matching panel is closed.
	/// </summary>
	private void ReceiptValidatedFor (string productID)
	{
		if (productID == "com.ralnovan.parkingfrenzy2.removeads" || productID == "com.ralnovan.parkingfrenzy2hd.removeads")
		{
			Game.RemoveAdsIsPurchased();
			GameObject.Find("btnLove").transform.Translate(10, 0, 0);
			CloseRemoveAds();
			
			// A restore unlocks silently; a fresh purchase shows the overlay.
			if (!restoring) {
				ShowRemoveAdsPurchaseConfirmation(true);
			}
			GameObject.Find("btnRemoveAdsNewAR").transform.Translate(100, 200, 400);
		} else if (productID == "com.ralnovan.parkingfrenzy2hd.autorepair" || productID == "com.ralnovan.parkingfrenzy2.autorepair") {
			Game.PurchaseAutoRepair(true);
			GameObject.Find("btnGetAutoRepair").transform.Translate(100, 100, 100);
			GameObject.Find("btnGetAutoRepair").renderer.enabled = false;
			GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = false;
			GameObject.Find("btnToggleAutoRepair").renderer.enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = true;
			GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_" + (Game.AutoRepairActive ? "on" : "off"));
			CloseAR();

			if (!restoring) {
				ShowARConfirmation(true);
			}
		}
		currentScreen = string.Empty;
	}

	/// <summary>
	/// With b true, the auto-repair overlay moves to y 0 and every screen button is disabled. With
	/// b false, it moves to y 14 and the buttons are re-enabled, with Next enabled only if the next
	/// level is unlocked.
	/// </summary>
	private void ShowARConfirmation (bool b)
	{
		GameObject.Find("ARPurchaseOKScreen").transform.position = new Vector3(0, b ? 0 : 14, -1f);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !b;
		
		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !b && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !b;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !b;
	}
	
	/// <summary>
	/// Does the same as ShowARConfirmation for the remove-ads overlay, which parks at y 8 instead.
	/// </summary>
	private void ShowRemoveAdsPurchaseConfirmation(bool b)
	{
		GameObject.Find("PurchaseOKScreen").transform.position = new Vector3(0, b ? 0 : 8, -1f);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = !b;
		
		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = !b && ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = !b;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = !b;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = !b;
	}
	
	private void ARPurchaseOK ()
	{
		ShowARConfirmation(false);
	}

	private void PurchaseOK ()
	{
		// Dismiss the OK message, display the END screen again
		ShowRemoveAdsPurchaseConfirmation(false);
	}
	
	/// <summary>
	/// Toggles sound through Game and shows the Off marker when sound is now disabled.
	/// </summary>
	private void Audio ()
	{
		Game.ToggleSounds();
		GameObject.Find("Off").renderer.enabled = !Game.soundsEnabled;
	}
	
	private void Mail ()
	{
	}
	
	private void OnEmailAlertClicked (string obj)
	{
		if (obj == "OK") {
		}
	}
	
	/// <summary>
	/// Keeps the banner hidden while a purchase screen is open and shows it otherwise.
	/// </summary>
	private void HandleEtceteraManagermailComposerFinished(string obj)
	{
		MoPubAndroid.hideBanner(Game.isAnyPurchaseScreenOn);
	}
	
	/// <summary>
	/// Records the achievement before opening the share page; the device adds a suffix to the app
	/// id.
	/// </summary>
	private void FB ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			AchievementsManager.WeLIKE();
			Application.OpenURL("http://s01.services.example/appsharer/?appID=com.ralnovan.parkingfrenzy" + (Game.isIpad ? "ipad" : string.Empty) + "&feed=FB&source=ios");
		} else {
			Game.NoNetworkAvailable();
		}
	}
	
	private void Twitter ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			AchievementsManager.ChirpChirp();
			Application.OpenURL("http://s01.services.example/appsharer/?appID=com.ralnovan.parkingfrenzy" + (Game.isIpad ? "ipad" : string.Empty) + "&feed=Tweet&source=ios");
		} else {
			Game.NoNetworkAvailable();
		}
	}

	/// <summary>
	/// Marks the feedback view open, clears the typed text and hides the banner.
	/// </summary>
	private void Feedback ()
	{
		isfeedbackViewOpen = true;
		feedback = string.Empty;
		MoPubAndroid.hideBanner(true);
	}
	
	private void FeedbackMail() {
		MoPubAndroid.hideBanner(true);
	}
	
	private void CloseFeedbackView ()
	{
		isfeedbackViewOpen = false;
	}
	
	private void OnApplicationPause (bool paused)
	{
		if (!paused) {
		}
	}
	
	/// <summary>
	/// Sets sound off and swaps which of the paired buttons is visible and clickable.
	/// </summary>
	private void AudioOff ()
	{
		Game.soundsEnabled = false;
		
		GameObject.Find("Audio_Off").renderer.enabled = true;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = true;
		
		GameObject.Find("Audio_On").renderer.enabled = false;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = false;
	}
	
	private void AudioOn ()
	{
		Game.soundsEnabled = true;
		
		GameObject.Find("Audio_On").renderer.enabled = true;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = true;
		
		GameObject.Find("Audio_Off").renderer.enabled = false;
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = false;
	}
	
	/// <summary>
	/// Does nothing while an achievement is showing. Otherwise it starts the animation loop once,
	/// stops the blink and moves the camera to the auto-repair panel at y -7.
	/// </summary>
	private void GetAutoRepair ()
	{
		if (AchievementsManager.IsNoAchShowing) {
			if (!isInfoAnimPLaying) {
				isInfoAnimPLaying = true;
				PlayARInfoAnim();
			}

			StopCoroutine("BlinkButton");

			Game.isAnyPurchaseScreenOn = true;
			
			Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x, -7, Camera.mainCamera.transform.position.z);
			
			currentScreen = "AR";
		}
	}
	
	private void CloseAR ()
	{
		Game.isAnyPurchaseScreenOn = false;
		
		MoPubAndroid.hideBanner(false);
		Debug.Log("#DEV_Android :: Fetching n Showing Ads");
		Camera.mainCamera.transform.position = new Vector3(Camera.mainCamera.transform.position.x, 0, Camera.mainCamera.transform.position.z);
		
		currentScreen = string.Empty;
	}

	/// <summary>
	/// Makes the car and panel transparent, sets animAlpha to 0 and hides the smoke and repair
	/// sprites. A later fade-in then starts from nothing.
	/// </summary>
	void ResetARAnim ()
	{
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, 0);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, 0);
		animAlpha = 0f;
		GameObject.Find("CarSample").transform.Find("AnimRepairAnim").renderer.enabled = false;
		GameObject.Find("CarSample").transform.Find("AnimSmoke").renderer.enabled = false;
	}
	
	/// <summary>
	/// Flips the setting and plays the matching on or off clip on the toggle.
	/// </summary>
	void ToggleAutoRepair ()
	{
		Game.AutoRepairActive = !Game.AutoRepairActive;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dAnimatedSprite>().Play("autorepair_" + (Game.AutoRepairActive ? "on" : "off"));
	}

	/// <summary>
	/// Follows the same steps as RemoveAds for the auto-repair product.
	/// </summary>
	private void BuyAR ()
	{
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			restoring = false;
			DisableButton("CloseAR");
			DisableButton("RestorePurchasesAR");
			DisableButton("GetAR");
			DisableButton("btnCloseLoveUs");
			DisableButton("RestorePurchases");
			DisableButton("RemoveAdsButton");
			StoreKitManager.purchaseProduct(Game.isIpad ? "com.ralnovan.parkingfrenzy2hd.autorepair" : "com.ralnovan.parkingfrenzy2.autorepair");
		} else {
			Game.NoNetworkAvailable();
		}
	}

	/// <summary>
	/// Shows the smoke and plays it; when the clip ends, OnSmokeGone takes over.
	/// </summary>
	void AnimCarCrashed ()
	{
		var smoke = GameObject.Find("AnimSmoke").GetComponent<tk2dAnimatedSprite>();
		smoke.renderer.enabled = true;
		smoke.animationCompleteDelegate = OnSmokeGone;
		
		smoke.Play();
	}
	
	/// <summary>
	/// Stops and hides the smoke, then plays the repair clip, which hands off to OnRepairDone.
	/// </summary>
	void OnSmokeGone (tk2dAnimatedSprite sprite, int clipId)
	{
		sprite.Stop();
		sprite.renderer.enabled = false;
		
		var repair = GameObject.Find("AnimRepairAnim").GetComponent<tk2dAnimatedSprite>();
		repair.renderer.enabled = true;
		repair.animationCompleteDelegate = OnRepairDone;
		
		repair.Play();
	}

	void OnRepairDone (tk2dAnimatedSprite sprite, int clipId)
	{
		sprite.Stop();
		sprite.renderer.enabled = false;
		
		StartCoroutine(FadeOutCarAndPanel());
	}

	/// <summary>
	/// Each step lowers the opacity by 0.2, waits 0.1 s, applies the value and starts a new
	/// coroutine. From 1 this takes about five steps. Repeated float subtraction may not land
	/// exactly on 0, so the final branch sets it to exactly 0 before the loop restarts.
	/// </summary>
	IEnumerator FadeOutCarAndPanel ()
	{
		animAlpha -= 0.2f;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, animAlpha);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, animAlpha);
		
		if (animAlpha > 0) {
			StartCoroutine(FadeOutCarAndPanel());
		} else {
			animAlpha = 0f;
			PlayARInfoAnim();
		}
	}

	/// <summary>
	/// Mirrors the fade-out upward. On reaching 1 it snaps to exactly 1, hides the smoke and repair
	/// sprites, and plays BringCar to send the car in.
	/// </summary>
	IEnumerator FadeInCarAndPanel ()
	{
		animAlpha += 0.2f;
		yield return new WaitForSeconds(0.1f);
		GameObject.Find("CarSample").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, animAlpha);
		GameObject.Find("AnimBG").GetComponent<tk2dSprite>().color = new Color(255, 255, 255, animAlpha);
		
		if (animAlpha < 1) {
			StartCoroutine(FadeInCarAndPanel());
		} else {
			animAlpha = 1f;
			GameObject.Find("CarSample").transform.Find("AnimRepairAnim").renderer.enabled = false;
			GameObject.Find("CarSample").transform.Find("AnimSmoke").renderer.enabled = false;
			iTweenEvent.GetEvent(GameObject.Find("CarSample"),"BringCar").Play();
		}
	}

	/// <summary>
	/// Moves the rate popup into view at y 0.03 and disables every screen button, including Next.
	/// CloseRU reverses this.
	/// </summary>
	private void RateWithPopup ()
	{
		GameObject.Find("Rate Us Screen").transform.position = new Vector3(0, 0.03f, -0.1f);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = false;
		
		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = false;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = false;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = false;
	}
	
	/// <summary>
	/// Parks the popup at x 6 and re-enables the buttons, with Next enabled only if the next level
	/// is unlocked.
	/// </summary>
	private void CloseRU ()
	{
		GameObject.Find("Rate Us Screen").transform.position = new Vector3(6, 0.03f, -0.1f);
		
		GameObject.Find("Audio_Off").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("Audio_On").GetComponent<tk2dButton>().enabled = true;
		
		GameObject.Find("btnFB").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnTwitter").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnMail").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnOurGames").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnG2W").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnLevelSelect").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnRetry").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnNext").GetComponent<tk2dButton>().enabled = ScoreManager.isNextLevelUnlocked(Play.LevelNum);
		GameObject.Find("btnRate").GetComponent<tk2dButton>().enabled = true;
		
		GameObject.Find("btnRemoveAdsNewAR").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnToggleAutoRepair").GetComponent<tk2dButton>().enabled = true;
		GameObject.Find("btnGetAutoRepair").GetComponent<tk2dButton>().enabled = true;
	}

	private void ToggleShare ()
	{
		isShareOn = !isShareOn;
		iTweenEvent.GetEvent(GameObject.Find("ShareButtons"), isShareOn ? "Show" : "Hide").Play();
	}

	/// <summary>
	/// Moves iMSG to the origin; iOK parks it at (4, 4).
	/// </summary>
	private void PercentageInfo ()
	{
		GameObject.Find("iMSG").transform.position = new Vector3(0, 0, -1f);
	}
	
	private void iOK ()
	{
		GameObject.Find("iMSG").transform.position = new Vector3(4, 4, -1f);
	}
}
