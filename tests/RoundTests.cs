/*
 * End-to-end round tests that drive the game through Play's command helpers. They assert on named
 * scene objects, values read back through Serialization, Time.timeScale, camera state and the
 * engine log. Each test starts from Boot or Round, both of which clear PlayerPrefs first, so saved
 * coins, highscores and settings do not carry over between tests.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Play;

public class RoundTests {
	[Fact]
	public void SelectionCyclesUnlockedDollsOnlyAndIsShownNextRound() {
		Boot();
		// The unlock happens after Boot but before the menu clicks, so the selection screen sees
		// it. One right click from Dummy lands on Robot with no Ninja shown, and the stored
		// selection becomes 1.
		Serialization.UnlockRagdoll(2);
		Host.Do("wait 0.5", "click Normal", "click Level 1", "wait 0.5");
		Assert.Null(Find("Hat Left"));
		Assert.NotNull(Find("Dummy"));
		Host.Do("click Doll Right");
		Assert.NotNull(Find("Robot"));
		Assert.Null(Find("Ninja") ?? Find("Dummy"));
		Assert.Equal(1, Serialization.GetSelectedRagdoll());
		// Entering End and then Retry reloads the round, which checks that the chosen doll is
		// still shown afterwards.
		Host.Do("click Start", "enter Bip02 | End", "click Retry", "wait 0.5");
		Assert.NotNull(Find("Robot"));
		Assert.Null(Find("Dummy"));
	}

	[Fact]
	public void StartLetsTheRagdollFallWithTheCameraAndHud() {
		// Take(2) stops before Start, so Bip02 stays at y 0 until Start is clicked.
		Boot(Begin("Normal").Take(2).ToArray());
		Host.Do("wait 1");
		Assert.Equal(0, Position("Bip02").y);
		Host.Do("click Start", "wait 1");
		Assert.True(Position("Bip02").y < -3);
		Assert.Equal(Position("Bip02").y - 2, Camera.main.transform.position.y, 0.01);
		Assert.NotNull(Find("Ingame"));
		Assert.Null(Find("Ragdoll Selection"));
	}

	[Fact]
	public void TouchButtonsOrTiltPushTheRagdollSideways() {
		// A touch at screen point (100, 100) is expected to push Bip02 more than 0.5 units left
		// within one second.
		Round("Normal", "touch 100 100", "wait 1", "untouch");
		Assert.True(Position("Bip02").x < -0.5f);
		Boot();
		// Controls is set after Boot's DeleteAll and before the menu clicks, so the round starts
		// in tilt mode with no buttons.
		PlayerPrefs.SetInt("Controls", 1);
		Host.Do(Begin("Normal"));
		Assert.Null(Find("Left Button"));
		Host.Do("tilt 0.5 0 0", "wait 1");
		Assert.True(Position("Bip02").x > 0.5f);
		// eulerAngles.z is reported in the 0 to 360 range, so a small negative roll appears
		// between 300 and 359.
		Assert.InRange(Camera.main.transform.eulerAngles.z, 300, 359);
	}

	[Fact]
	public void ControlsSettingIsSavedAndAppliedAtOnce() {
		Round("Normal", "click Pause", "click Controls Right");
		Assert.Equal("Tilt", Text("Controls"));
		Assert.Equal(1, Serialization.GetControls());
		Assert.Null(Find("Left Button"));
		Host.Do("click Controls Left");
		Assert.Equal("Buttons", Text("Controls"));
		Assert.NotNull(Find("Right Button"));
	}

	[Fact]
	public void HitsScoreFlashThePartAndPlayASoundOncePerCooldown() {
		// Hits are given as part, other object and speed. A head hit at 12 scores 20 and plays
		// clip 2 at volume 0.6. The later calf hit at 30 adds 10 but plays no second sound,
		// because it falls inside the cooldown.
		Round("Normal", "hit Bip02 Head | Obstacle | 12");
		Assert.Equal("Score: 20", Text("Score"));
		Assert.True(Saw("Sound: hit 2 volume 0.6"));
		// GUI.drawn must contain the head texture tinted red, that is RGBA(1, 0, 0, ...).
		Assert.Contains(GUI.drawn, d => d.StartsWith("Texture head") && d.Contains("RGBA(1, 0, 0"));
		Host.Do("hit Bip02 L Calf | Obstacle | 30");
		Assert.Equal("Score: 30", Text("Score"));
		Assert.Equal(1, Count("Sound: hit"));
	}

	[Fact]
	public void HitSoundKeyIsClampedAndWallsOrWeakHitsStaySilent() {
		// A wall hit at 12 still scores 20 but stays silent, and so does the obstacle hit at 0.5.
		// The hit at 30 then plays key 3 at volume 1.
		Round("Normal", "hit Bip02 Head | Wall Left | 12", "hit Bip02 Head | Obstacle | 0.5");
		Assert.Equal("Score: 20", Text("Score"));
		Assert.False(Saw("Sound: hit"));
		Host.Do("hit Bip02 Head | Obstacle | 30");
		Assert.True(Saw("Sound: hit 3 volume 1"));
	}

	[Fact]
	public void CoinsCountOnceAndAreRemoved() {
		Round("Normal", "wait 0.1");
		var coin = Find("Coin(Clone)");
		// Two different ragdoll parts touch the same coin before it is removed. Only one coin
		// sound and one coin are expected.
		Engine.Trigger(Find("Bip02 Head"), coin);
		Engine.Trigger(Find("Bip02 Spine"), coin);
		Host.Do("wait 0.1");
		// The == operator here is Unity's overload, which reports a destroyed object as null even
		// though the C# reference still exists.
		Assert.True(coin == null);
		Assert.Equal(1, Count("Sound: coin"));
		Assert.NotNull(Find("Coin Effect(Clone)"));
		Host.Do("enter Bip02 | End");
		Assert.Equal("Coins: 1", Text("Coins"));
	}

	[Fact]
	public void BombsPushTheRagdollAwayScoreShakeAndExplode() {
		Round("Normal");
		var bomb = Find("Bomb(Clone)");
		Vector3 away = Position("Bip02") - bomb.transform.position;
		Host.Do("hit Bip02 | Bomb(Clone) | 5");
		Vector3 v = Get<Rigidbody>("Bip02").velocity;
		// A positive dot product in x and y means the new velocity points away from where the bomb
		// was.
		Assert.True(v.x * away.x + v.y * away.y > 0);
		Assert.Equal("Score: 55", Text("Score"));
		Assert.True(Saw("Sound: bomb"));
		Assert.NotNull(Find("Bomb Effect(Clone)"));
		Assert.True(bomb == null);
		// shakeTimer is private, so it is read through reflection. Renaming that field breaks this
		// test.
		var shake = typeof(CameraRagdoll).GetField("shakeTimer", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True((float)shake.GetValue(Get<CameraRagdoll>("Main Camera")) > 0);
	}

	[Fact]
	public void SkillsSlowTimeOrPumpTheRagdollThenCoolDown() {
		Round("Normal", "click Skill 1");
		// Right after start, Skill 1 shows 5 seconds and a click leaves timeScale at 1. Once 5
		// seconds have passed, a click halves time and shows a 15-second cooldown.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("5", Text("Skill 1 Seconds"));
		Host.Do("wait 5", "click Skill 1", "wait 1");
		Assert.Equal(0.5f, Time.timeScale);
		Assert.Equal("15", Text("Skill 1 Seconds"));
		// Shortly after use the cooldown image should be nearly, but not quite, full.
		Assert.InRange(Get<UnityEngine.UI.Image>("Skill 1 Cooldown").fillAmount, 0.9f, 0.99f);
		Host.Do("wait 9.5");
		Assert.Equal(1, Time.timeScale);
		Host.Do("click Skill 2", "wait 0.5");
		Assert.True(Get<Rigidbody>("Bip02").velocity.y > 0);
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestoresTheSlowMotion() {
		Round("Normal", "click Pause");
		Assert.Equal(0, Time.timeScale);
		Assert.Null(Find("Ingame"));
		float y = Position("Bip02").y;
		Host.Do("wait 1");
		// With timeScale at 0, the ragdoll's height stays exactly the same across a one-second
		// wait.
		Assert.Equal(y, Position("Bip02").y);
		Host.Do("click Resume");
		Assert.Equal(1, Time.timeScale);
		// Escape opens the pause menu during slow motion. Resume must then restore 0.5, not 1.
		Host.Do("wait 5", "click Skill 1", "key Escape");
		Assert.NotNull(Find("Pause Menu"));
		Host.Do("click Resume");
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void TimeModeEndsAtZeroAndContinueGivesAMinuteMoreOnce() {
		Round("Time", "wait 30");
		// After 30 seconds the timer reads 0:29. In Time mode the game-over screen offers no
		// Double Coins, and the ragdoll stays frozen.
		Assert.Equal("0:29", Text("Timer"));
		Host.Do("wait 31");
		Assert.NotNull(Find("Game Over"));
		Assert.Null(Find("Double Coins"));
		float y = Position("Bip02").y;
		Host.Do("wait 1");
		Assert.Equal(y, Position("Bip02").y);
		Host.Do("click Continue", "wait 1");
		// Continue adds a minute: one second later the timer reads 0:58 and the ragdoll is falling
		// again.
		Assert.Equal("0:58", Text("Timer"));
		Assert.True(Position("Bip02").y < y);
		Assert.True(Saw("Video ads: show rewardedVideoZone"));
		Host.Do("wait 60");
		Assert.NotNull(Find("Game Over"));
		// The second game over offers neither Continue nor Double Coins, so Continue is granted
		// only once per round.
		Assert.Null(Find("Continue") ?? Find("Double Coins"));
	}

	[Fact]
	public void OnlyTheFirstEndZoneEnteredPaysItsBonus() {
		// One coin is collected, then End x3 is entered before End x2. The total of 3 shows that
		// only the first zone's multiplier is applied and its bonus label alone appears.
		Round("Normal", "wait 0.1", "enter Bip02 | Coin(Clone)", "enter Bip02 | End x3", "enter Bip02 | End x2");
		Assert.Equal("Coins: 3", Text("Coins"));
		Assert.Equal(3, Serialization.GetCoins());
		Assert.NotNull(Find("Bonus x3"));
		Assert.Null(Find("Bonus x2"));
	}

	[Fact]
	public void GameOverKeepsHighscoreAndDoublesCoinsOnce() {
		Round("Normal", "wait 0.1", "hit Bip02 Head | Obstacle | 12", "enter Bip02 | Coin(Clone)", "enter Bip02 | End");
		Assert.Equal("Score: 20", Text("Final Score"));
		Assert.Equal("New Highscore: 20", Text("Highscore"));
		Assert.Equal(20, Serialization.GetHighscore(0, 0));
		Assert.Equal(1, Serialization.GetCoins());
		// Double Coins turns the 1 collected coin into 2, both on screen and in the saved total,
		// then removes its own button. The next round scores 0, so the highscore text loses "New"
		// and the coins stay at 2.
		Host.Do("click Double Coins");
		Assert.Equal("Coins: 2", Text("Coins"));
		Assert.Equal(2, Serialization.GetCoins());
		Assert.Null(Find("Double Coins"));
		Assert.True(Saw("Video ads: show rewardedVideoZone"));
		Host.Do("click Retry", "wait 0.5", "click Start", "enter Bip02 | End");
		Assert.Equal("Highscore: 20", Text("Highscore"));
		Assert.Equal(2, Serialization.GetCoins());
	}

	[Fact]
	public void AfterARoundNextLevelRetryAndMainMenuLoad() {
		Round("Normal", "enter Bip02 | End", "click Next Level");
		// Next Level from Level 1 sets levelToLoad to 1 and shows Look 2. Retry keeps that same
		// look.
		Assert.Equal(1, Utility.instance.levelToLoad);
		Assert.NotNull(Find("Look 2"));
		Host.Do("click Start", "enter Bip02 | End", "click Retry", "click Start");
		Assert.NotNull(Find("Look 2"));
		Assert.NotNull(Find("Ingame"));
		// The banner count is taken before returning to the main menu, which must show exactly one
		// more banner.
		int shown = Count("Ad: banner shown");
		Host.Do("enter Bip02 | End", "click Main Menu", "click Normal");
		Assert.Equal(0, Application.loadedLevel);
		Assert.Equal(shown + 1, Count("Ad: banner shown"));
		// Any logged line containing "Exception" fails the test.
		Assert.False(Saw("Exception"));
	}

	/// <summary>
	/// Names each LevelPart together with its y position, so two rounds' layouts can be compared as
	/// string arrays.
	/// </summary>
	static string[] Parts() {
		return Object.FindObjectsOfType<LevelPart>().Select(p => p.name + p.transform.position.y).ToArray();
	}

	[Fact]
	public void LevelPartsAreGeneratedAheadFromAFixedSeedAndRemovedBehind() {
		Round("Normal");
		var parts = Parts();
		Round("Normal");
		// Two separate rounds must produce identical part names and heights.
		Assert.Equal(parts, Parts());
		foreach (var item in Object.FindObjectsOfType<Coin>().Select(c => c.transform).Concat(Object.FindObjectsOfType<Explosion>().Select(e => e.transform))) {
			Assert.NotNull(item.parent.GetComponent<LevelPart>());
			// Each Coin and Explosion is a child of a LevelPart, at local offset (-3, -4) or (3,
			// -8).
			Assert.Contains(item.localPosition, new[] { new Vector3(-3, -4, 0), new Vector3(3, -8, 0) });
		}
		Host.Do("wait 10");
		float y = Position("Bip02").y;
		// After 10 seconds every part lies within 120 units of the ragdoll and at least one lies
		// more than 30 units below it. The Walls follow the ragdoll's height exactly.
		Assert.All(Object.FindObjectsOfType<LevelPart>(), p => Assert.InRange(p.transform.position.y - y, -120, 120));
		Assert.Contains(Object.FindObjectsOfType<LevelPart>(), p => p.transform.position.y < y - 30);
		Assert.Equal(y, Position("Walls").y);
	}

	[Fact]
	public void CameraWidensWithSpeedAndRollsBackLevel() {
		Round("Normal");
		// The field of view starts near 60 and exceeds 80 after two seconds of tilted falling.
		// Clicking Controls Right again and waiting one second brings the roll back to 0.
		Assert.InRange(Camera.main.fieldOfView, 60, 61);
		Host.Do("click Pause", "click Controls Right", "click Resume", "tilt 0.5 0 0", "wait 2");
		Assert.True(Camera.main.fieldOfView > 80);
		Assert.InRange(Camera.main.transform.eulerAngles.z, 300, 359);
		Host.Do("click Pause", "click Controls Right", "click Resume", "wait 1");
		// A roll that settles just under 360 would fail this check, so the camera has to settle at
		// or just above 0.
		Assert.Equal(0, Camera.main.transform.eulerAngles.z, 0.01);
	}

	[Fact]
	public void PoolTakesBackPooledObjectsAndSpawnsThemAgain() {
		Round("Normal", "wait 0.1", "enter Bip02 | Coin(Clone)");
		var effect = Find("Coin Effect(Clone)");
		// The Despawner deactivates the pooled effect instead of destroying it. Spawn then returns
		// that same instance, active, at the given position.
		Host.Do("enter Coin Effect(Clone) | Despawner");
		Assert.False(effect.activeSelf);
		Assert.Same(effect, ObjectPool.instance.Spawn(effect, Vector3.one, Quaternion.identity));
		Assert.True(effect.activeSelf);
		Assert.Equal(Vector3.one, effect.transform.position);
		// With the extra argument of 1, the effect stays active until the 1.1-second wait has
		// passed.
		ObjectPool.instance.Despawn(effect, 1);
		Host.Do("wait 1.1");
		Assert.False(effect.activeSelf);
		var bomb = Find("Bomb(Clone)");
		// Unlike the pooled effect, the bomb is expected to be destroyed by the Despawner.
		Host.Do("enter Bomb(Clone) | Despawner");
		Assert.True(bomb == null);
	}

	[Fact]
	public void BackgroundScrollsAndItsSharedMaterialIsRestored() {
		Round("Normal", "wait 2");
		// Scenes.sky is shared across scenes. Two seconds of play moves its texture offset y into
		// 0.2 to 0.3, and leaving for the main menu sets it back to 0.
		Assert.InRange(Scenes.sky.mainTextureOffset.y, 0.2f, 0.3f);
		Host.Do("click Pause", "click Main Menu", "wait 0.5");
		Assert.Equal(0, Scenes.sky.mainTextureOffset.y);
	}

	[Fact]
	public void ObstacleAnimationPlaysForOthersAndRemovesItsTrigger() {
		Round("Normal");
		var spinners = Object.FindObjectsOfType<TriggerAnimation>();
		// The head triggers the first spinner, which plays Spin once and loses its trigger. A
		// collider from the second spinner's own root plays nothing and leaves that spinner in
		// place.
		Engine.Trigger(Find("Bip02 Head"), spinners[0].gameObject);
		Assert.True(Saw("Animation: Spin on Spinner (Once)"));
		var own = spinners[1].transform.root.gameObject.GetComponentsInChildren<Collider>()[0].gameObject;
		Engine.Trigger(own, spinners[1].gameObject);
		Host.Do("wait 0.1");
		Assert.Equal(1, Count("Animation:"));
		Assert.True(spinners[0] == null && spinners[1] != null);
	}

	[Fact]
	public void SoundManagerClampsTheVolume() {
		Round("Normal");
		// Requested volumes of 3 and -1 are logged as 1 and 0.
		SoundManager.instance.PlayOneShot(new AudioClip { name = "loud" }, 3);
		SoundManager.instance.PlayOneShot(new AudioClip { name = "quiet" }, -1);
		Assert.True(Saw("Sound: loud volume 1") && Saw("Sound: quiet volume 0"));
	}
}
