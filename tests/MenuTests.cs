/*
 * Drives the game's menus end to end: each test boots it, feeds Host.Do text commands such as
 * clicks on named objects, waits in seconds and key presses, then checks objects by name,
 * component fields, saved values and logged lines. Saved values and AudioListener.volume outlast a
 * reboot, which several tests rely on or clear first. The promo tests point Scenes.promoServer at
 * a feed that Feed writes to a temporary folder, and PromoImage puts the previous server back
 * afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests {
	[Fact]
	public void LaunchCreatesTheKeptUtilityAndShowsTheBanner() {
		Boot("wait 1.5");
		var utility = Object.FindObjectOfType<Utility>();
		Assert.Equal("Utility", utility.name);
		Assert.True(Saw("Ad: interstitial created") && Saw("Video ads: initialize"));
		Assert.True(Saw("Ad: banner created") && Saw("Ad: banner loaded") && Saw("Ad: banner shown"));
		// The same Utility instance must still be found after a level loads, so it outlives the
		// scene change instead of being made again.
		Host.Do("click Normal", "click Level 1", "wait 0.5");
		Assert.Same(utility, Object.FindObjectOfType<Utility>());
	}

	[Fact]
	public void SoundSwitchesOffAndOnAndIsRestoredOnTheNextMenu() {
		Boot("wait 0.5", "click UnMute");
		Assert.Equal(0, AudioListener.volume);
		Assert.Null(Find("UnMute"));
		// The second boot must come up muted, so the volume is read back from what was saved
		// rather than reset to 1.
		Host.Boot();
		Host.Do("wait 0.5");
		Assert.Equal(0, AudioListener.volume);
		Host.Do("click Mute");
		Assert.Equal(1, AudioListener.volume);
		Assert.NotNull(Find("UnMute"));
		Assert.True(Serialization.GetSound());
	}

	[Fact]
	public void PlayLoadsTheChosenModeAndLevel() {
		Boot("wait 0.5");
		Assert.Null(Find("Level Select"));
		Assert.Null(Find("Store Menu"));
		Host.Do("click Time");
		Assert.Equal(102, ((RectTransform)Find("Level List").transform).offsetMax.x, 0.01);
		Host.Do("click Level 3", "wait 0.5");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Equal(GameManager.GameMode.Time, GameManager.instance.mode);
		Assert.NotNull(Find("Look 3"));
		Assert.Null(Find("Look 1"));
		Assert.All(Object.FindObjectsOfType<LevelPart>(), p => Assert.StartsWith("Level 3 Part", p.name));
		Assert.Equal(0.2f, Camera.main.backgroundColor.r);
	}

	[Fact]
	public void StoreWrapsShowsPricesAndUnlocksWhatTheCoinsCover() {
		Boot("wait 0.5");
		// With 120 coins, Hat Left wraps from the first hat to the last, priced 150 and so out of
		// reach; two Right clicks wrap back to the free Cap and on to hat 1, which leaves 70 and
		// so cost 50, too little for the 200-coin doll.
		Serialization.SetCoins(120);
		Host.Do("click Store");
		Assert.Null(Find("Dolls"));
		Host.Do("click Hat Left");
		Assert.Equal("150 Coins", Text("Hat Price"));
		Assert.Equal("Fit for a king", Text("Hat Description"));
		Assert.False(Get<Button>("Unlock Hat").interactable);
		Host.Do("click Hat Right");
		Assert.Equal("Cap", Get<Image>("Hat Image").sprite.name);
		Assert.Null(Find("Unlock Hat"));
		Assert.Null(Find("Hat Price"));
		Host.Do("click Hat Right", "click Unlock Hat");
		Assert.Equal(70, Serialization.GetCoins());
		Assert.Equal("70", Text("Store Coins"));
		Assert.False(Serialization.IsHatLocked(1));
		Assert.Null(Find("Unlock Hat"));
		Host.Do("click Dolls Tab", "click Doll Left");
		Assert.Null(Find("Hats"));
		Assert.Equal("200 Coins", Text("Doll Price"));
		Assert.False(Get<Button>("Unlock Doll").interactable);
	}

	/// <summary>
	/// Writes an image and an XML feed naming it into a new temporary folder and returns that
	/// folder's file URL; DIR in imageUrl becomes the same URL, so DIRmissing.png names a file that
	/// was never written.
	/// </summary>
	static string Feed(string imageUrl) {
		string dir = Directory.CreateTempSubdirectory().FullName + "/";
		var png = new byte[24];
		png[19] = 8;
		png[23] = 4;
		File.WriteAllBytes(dir + "one.png", png);
		File.WriteAllText(dir + "PromoGamesGooglePlay.xml", "<Games><Game><GameURL> market://one </GameURL><ImageURL>"
			+ imageUrl.Replace("DIR", "file://" + dir) + "</ImageURL></Game></Games>");
		return "file://" + dir;
	}

	static Image PromoImage(string server, string ignored = null) {
		string before = Scenes.promoServer;
		Scenes.promoServer = server;
		try {
			Boot();
			if (ignored != null) Object.FindObjectOfType<PromoGames>().ignoreLinks.Add(ignored);
			Host.Do("wait 0.5", "key Escape");
			return Get<Image>("GameImage");
		} finally {
			Scenes.promoServer = before;
		}
	}

	[Fact]
	public void PromoShowsTheFeedsGameAndOpensItsLink() {
		var image = PromoImage(Feed("DIRone.png"));
		Assert.Equal("one.png", image.sprite.name);
		Assert.Equal(8, image.sprite.texture.width);
		Host.Do("click GameLinkButton");
		Assert.True(Saw("Open URL: market://one"));
	}

	[Fact]
	public void PromoFallsBackOnAFailedDownloadOrAnIgnoredLink() {
		// A server with no feed, an image that cannot be downloaded and a game whose link is
		// ignored must each leave the fallback game shown.
		Assert.Equal("Fallback Game", PromoImage("http://127.0.0.1:9/").sprite.name);
		Assert.Equal("Fallback Game", PromoImage(Feed("DIRmissing.png")).sprite.name);
		Assert.Equal("Fallback Game", PromoImage(Feed("DIRone.png"), "market://one").sprite.name);
		Host.Do("click GameLinkButton");
		Assert.True(Saw("Open URL: market://details?id=fallback.game"));
	}

	[Fact]
	public void QuitOpensThePromoPanelWhoseButtonsQuit() {
		Boot("wait 0.5", "click Quit");
		Assert.NotNull(Find("FreeGamePromo"));
		Host.Do("click Close");
		Assert.Null(Find("FreeGamePromo"));
		// Close quits once; Escape then reopens the panel and its game link quits a second time,
		// hence the counts 1 and 2.
		Assert.Equal(1, Engine.Log.Count(l => l == "Quit"));
		Host.Do("key Escape");
		Assert.NotNull(Find("FreeGamePromo"));
		Host.Do("click GameLinkButton");
		Assert.Equal(2, Engine.Log.Count(l => l == "Quit"));
	}

	[Fact]
	public void LinksOpenTheirUrls() {
		Boot("wait 0.5", "click Privacy Policy", "click More Games", "click Rate", "click Facebook", "click Twitter");
		Assert.Equal(5, Count("Open URL:"));
	}

	[Fact]
	public void SavedValuesStartAtTheirDefaultsAndKeepModesAndLevelsApart() {
		// Cleared first so defaults are read, not values left by earlier tests: item 0 of each
		// list is free, unlocking doll 2 leaves hat 2 locked, and a highscore stored under (1, 2)
		// leaves (0, 2) and (1, 1) at 0.
		PlayerPrefs.DeleteAll();
		Assert.Equal(0, Serialization.GetCoins());
		Assert.True(Serialization.GetSound());
		Assert.False(Serialization.IsHatLocked(0) || Serialization.IsRagdollLocked(0));
		Assert.True(Serialization.IsHatLocked(1) && Serialization.IsRagdollLocked(2));
		Serialization.UnlockRagdoll(2);
		Assert.False(Serialization.IsRagdollLocked(2));
		Assert.True(Serialization.IsHatLocked(2));
		Serialization.SetHighscore(1, 2, 40);
		Assert.Equal(40, Serialization.GetHighscore(1, 2));
		Assert.Equal(0, Serialization.GetHighscore(0, 2));
		Assert.Equal(0, Serialization.GetHighscore(1, 1));
	}

	[Fact]
	public void AdsComeEveryFewRoundsAndNotAfterNoAds() {
		// One round only loads an interstitial, and replaying with again gives the second round,
		// which must show an ad; once NoAds is set before the next round starts, two further
		// rounds must log no Ad line.
		string[] again = { "click Start", "enter Bip02 | End", "click Retry", "wait 0.5" };
		Round("Normal", "enter Bip02 | End", "click Retry", "wait 0.5");
		Assert.True(Saw("Ad: interstitial loaded"));
		Assert.False(Saw("Ad: interstitial shown") || Saw("Video ads: show"));
		Host.Do(again);
		Assert.True(Saw("Ad: interstitial shown") || Saw("Video ads: show default video"));
		Boot();
		PlayerPrefs.SetInt("NoAds", 1);
		Host.Do(Begin("Normal"));
		Host.Do(again);
		Host.Do(again);
		Assert.False(Saw("Ad:"));
	}

	[Fact]
	public void TheLoadingScreenCoversAnAdUntilItsTimeOut() {
		Boot();
		// With video ads off and adAfter at 0, the first level load must show the interstitial
		// while the loading screen is drawn; after 3 more seconds both are gone, and one more
		// round shows it a second time.
		Utility.instance.unityAds = false;
		Utility.instance.adAfter = 0;
		Host.Do("click Normal", "click Level 1", "wait 1");
		Assert.Contains(GUI.drawn, d => d.StartsWith("Texture Loading Screen"));
		Assert.True(Saw("Ad: interstitial shown"));
		Host.Do("wait 3");
		Assert.DoesNotContain(GUI.drawn, d => d.StartsWith("Texture Loading Screen"));
		Assert.True(Saw("Ad: interstitial destroyed"));
		Host.Do("click Start", "enter Bip02 | End", "click Retry", "wait 1");
		Assert.Equal(2, Count("Ad: interstitial shown"));
	}
}
