/*
 * Keeps one persistent object that loads scenes, draws a full-screen loading texture and runs ads:
 * an AdMob banner and interstitial plus Unity Ads video. Start applies the NoAds preference,
 * initializes Unity Ads, builds the banner and creates the interstitial. Scene loads set loading.
 * OnLevelWasLoaded shows an ad every few non-menu loads and then clears loading, while Update ends
 * an ad wait after adTimeOut.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;

public class Utility : MonoBehaviour {
	private static Utility _instance;
	public Store store = Store.GooglePlay;
	public enum Store { GooglePlay, SlideMe, Other }
	public Texture2D loadingScreen;
	public int videoAdPercentage = 50;
	public bool ads;
	public bool bannerAds;
	public bool interstitialAds;
	public bool unityAds;
	public bool fallbackInterstitial;
	public string bannerID = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public string interstitialID = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";
	public string unityAdsGameID = "YOUR_UNITY_ADS_GAME_ID";
	[HideInInspector] public int levelToLoad;
	[HideInInspector] public int gameMode;
	public bool loading;
	private bool loadingAd;
	public float adTimeOut;
	private float t;
	public int adAfter = 2;
	private int loadCount;
	private BannerView banner;
	private InterstitialAd interstitial;
	[HideInInspector] public float minY;
	
	/// <summary>
	/// Returns the live instance, finding one in the scene or instantiating the Resources prefab
	/// named Utility, and keeps it across scene loads.
	/// </summary>
	public static Utility instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<Utility>();
				if(_instance == null) {
					_instance = (Instantiate(Resources.Load("Utility", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject).GetComponent<Utility>();
					_instance.name = "Utility";
				}
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private void Awake() {
		_instance = this;
	}

	private void Start() {
		DontDestroyOnLoad(gameObject);
		// A saved NoAds value of 1 switches ads off for this session; when ads starts off, the
		// preference is not read.
		if(ads) ads = PlayerPrefs.GetInt("NoAds") == 1 ? false : true;
		InitUnityAds();
		StartCoroutine(Banner());
		CreateInterstitial();
	}

	private void Update() {
		if(loadingAd) {
			// Real time keeps the timeout running while Time.timeScale is 0. On expiry both
			// loading flags clear, which removes the overlay, and a fresh interstitial is created.
			if(Time.realtimeSinceStartup-t >= adTimeOut) {
				loadingAd = false;
				loading = false;
				CreateInterstitial();
			}
		} else if(Input.GetKeyDown(KeyCode.Escape)) {
			if(Application.loadedLevel == 0) QuitDialog();
			else if(GameManager.instance != null && GameManager.instance.playing && Time.timeScale != 0) GameManager.instance.PauseGame(true);
			QuitDialog();
		}
	}

	private void InitUnityAds() {
		if(Advertisement.isSupported && !Advertisement.isInitialized && unityAds && ads) {
			Advertisement.Initialize(unityAdsGameID, false);
		}
	}

	/// <summary>
	/// Acts only on scene 0: shows the PromoGames UI when one exists, otherwise quits.
	/// </summary>
	public void QuitDialog() {
		if(Application.loadedLevel == 0) {
			if(PromoGames.instance != null) {
				PromoGames.instance.CreateUI(true);
			} else {
				Application.Quit();
			}
		}
	}

	private IEnumerator Banner() {
		// The banner is created after 0.2 seconds, loaded a frame later, and shown only if the
		// menu scene is still active.
		yield return new WaitForSeconds(0.2f);
		CreateBanner();
		yield return null;
		LoadBanner();
		yield return new WaitForSeconds(0.75f);
		if(Application.loadedLevel == 0) {
			ShowBanner();
			yield return new WaitForSeconds(0.75f);
			LoadBanner();
		}
	}

	public void LoadScene(int i) {
		if(i != 0) HideBanner();
		Time.timeScale = 1;
		loading = true;
		Application.LoadLevel(i);
	}

	public void LoadLevel(int i) {
		levelToLoad = i;
		HideBanner();
		Time.timeScale = 1;
		loading = true;
		// Game scenes follow the menu, so gameMode 0 loads scene 1; the chosen level number waits
		// in levelToLoad.
		Application.LoadLevel(gameMode+1);
	}

	private void OnLevelWasLoaded(int i) {
		if(ads) {
			if(i == 0) {
				LoadBanner();
				ShowBanner();
			} else {
				// With adAfter 2, loadCount goes from 0 to 1 (preloading the interstitial), then
				// to 2. The third non-menu load then shows an ad and resets the count to 0.
				if(loadCount >= adAfter) {
					// With videoAdPercentage 50, the draw from 0 to 99 chooses video for 0 to 49,
					// and only when unityAds is on.
					bool showVideoAd = Random.Range(0, 100) < videoAdPercentage && unityAds;
					if(interstitial != null && interstitial.IsLoaded() && !showVideoAd) {
						loadCount = 0; ShowInterstitial();
					} else if(interstitial == null || !interstitial.IsLoaded()) {
						loadCount = 0; LoadInterstitial(); ShowUnityAd(null);
					} else {
						loadCount = 0; ShowUnityAd(null);
					}
				}
				else {
					loadCount++;
					if(loadCount == adAfter-1) LoadInterstitial();
				}
			}
		}
		// Clearing loading ends the overlay drawn in OnGUI.
		loading = false;
	}

	private void CreateBanner() {
		if(ads && bannerAds) {
			DestroyBanner();
			banner = new BannerView(bannerID, AdSize.SmartBanner, AdPosition.Top);
		}
	}
	private void LoadBanner() {
		if(ads && bannerAds) {
			if(banner == null) CreateBanner();
			banner.LoadAd(new AdRequest.Builder().Build());
		}
	}
	private void HideBanner() {
		if(ads && banner != null) banner.Hide();
	}
	private void DestroyBanner() {
		if(ads && banner != null) {
			banner.Hide();
			banner.Destroy();
		}
	}
	private void ShowBanner() {
		if(ads && bannerAds && banner != null) banner.Show();
	}

	private void CreateInterstitial() {
		if(ads && interstitialAds) {
			DestroyInterstitial();
			interstitial = new InterstitialAd(interstitialID);
		}
	}
	public void LoadInterstitial() {
		if(ads && interstitialAds && interstitial != null) {
			interstitial.LoadAd(new AdRequest.Builder().AddExtra("npa", "1").Build());
		}
	}
	private void DestroyInterstitial() {
		if(ads && interstitial != null) interstitial.Destroy();
	}
	private void ShowInterstitial() {
		if(ads && interstitialAds && interstitial != null && interstitial.IsLoaded()) interstitial.Show();
	}

	private void ShowUnityAd(string zoneID) {
		// While Unity Ads is not initialized, this call starts initialization and falls back to
		// the AdMob interstitial.
		if(!Advertisement.isInitialized) {
			InitUnityAds();
			Interstitial();
			return;
		}
		if(ads && unityAds && Advertisement.isInitialized) {
			string placement = string.IsNullOrEmpty(zoneID) ? null : zoneID;
			placement = null;
			if(Advertisement.IsReady(placement)) {
				ShowOptions options = new ShowOptions();
				Advertisement.Show(placement, options);
			}
		} else if(ads && fallbackInterstitial) {
			Interstitial();
		}
	}
	public void ShowRewardedUnityAd() {
		if(!Advertisement.isInitialized) {
			InitUnityAds();
			Interstitial();
			return;
		}
		if(ads && unityAds && Advertisement.isInitialized) {
			// Shows the rewarded placement only if it is ready; otherwise nothing happens.
			string placement = "rewardedVideoZone";
			if(Advertisement.IsReady(placement)) {
				ShowOptions options = new ShowOptions();
				Advertisement.Show(placement, options);
			}
		} else if(ads && fallbackInterstitial) {
			Interstitial();
		}
	}

	public void Interstitial() {
		if(ads && interstitialAds) StartCoroutine(InterstitialIE());
	}
	private IEnumerator InterstitialIE() {
		// The overlay goes up first; after 0.5 seconds, loadingAd and the timestamp start the
		// timeout that Update enforces.
		loading = true;
		yield return new WaitForSeconds(0.5f);
		loadingAd = true;
		t = Time.realtimeSinceStartup;
		ShowInterstitial();
		yield return new WaitForSeconds(1);
	}

	private void OnGUI() {
		if(loading || loadingAd) {
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), loadingScreen);
		}
	}
}
