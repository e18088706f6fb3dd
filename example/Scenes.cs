// The start: builds in code the scenes and prefabs that Unity would load, with only the objects and
// inspector values that the game's scripts read, and buttons wired as the inspector would wire them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	/// <summary>Where PromoGames reads its feed: the promo stand-in served on this machine.</summary>
	public static string promoServer = "http://127.0.0.1:8642/";
	/// <summary>The background's shared material, kept across scenes as an asset is.</summary>
	public static Material sky = new Material { name = "Sky" };

	public static void Register() {
		var holder = Obj("Prefabs", null);
		holder.SetActive(false);
		UnityEngine.Object.DontDestroyOnLoad(holder);
		var utility = Make<Utility>("Utility", holder.transform);
		utility.loadingScreen = Texture("Loading Screen");
		utility.ads = utility.bannerAds = utility.interstitialAds = utility.unityAds = utility.fallbackInterstitial = true;
		utility.adTimeOut = 3;
		Engine.RegisterPrefab("Utility", utility.gameObject);
		Engine.RegisterScene(0, Menu);
		Engine.RegisterScene(1, () => Round(GameManager.GameMode.Normal));
		Engine.RegisterScene(2, () => Round(GameManager.GameMode.Time));
	}

	static void Menu() {
		var canvas = Panel("Canvas", null).transform;
		var ui = canvas.gameObject.AddComponent<UtilityUI>();
		GameObject unMute = null, mute = null;
		unMute = Btn("UnMute", canvas, () => { ui.SoundOnOff(); ui.MenuDisable(unMute); ui.MenuEnable(mute); }).gameObject;
		mute = Btn("Mute", canvas, () => { ui.SoundOnOff(); ui.MenuDisable(mute); ui.MenuEnable(unMute); }).gameObject;

		var levelSelect = Panel("Level Select", canvas);
		levelSelect.AddComponent<UIStartHelper>();
		var selectRect = (RectTransform)levelSelect.transform;
		selectRect.anchorMin = new Vector2(0.1f, 0.3f);
		selectRect.anchorMax = new Vector2(0.9f, 0.7f);
		var list = UI<HorizontalLayoutGroup>("Level List", selectRect);
		list.spacing = 10;
		var scaler = list.gameObject.AddComponent<LayoutGroupScaler>();
		scaler.scrollRect = selectRect;
		scaler.elementSize = 0.3f;
		for (int i = 0; i < 3; i++) {
			int level = i;
			Btn("Level " + (i + 1), list.transform, () => ui.LoadLevel(level));
		}
		Btn("Normal", canvas, () => { ui.SetGameMode(0); ui.MenuEnable(levelSelect); });
		Btn("Time", canvas, () => { ui.SetGameMode(1); ui.MenuEnable(levelSelect); });

		var storeMenu = Panel("Store Menu", canvas);
		storeMenu.AddComponent<UIStartHelper>();
		var store = storeMenu.AddComponent<UIStore>();
		Btn("Store", canvas, () => ui.MenuEnable(storeMenu));
		store.hats = new[] {
			new UIStore.Hat { saveId = 0, price = 0, sprite = Sprite("Cap"), description = "A plain cap" },
			new UIStore.Hat { saveId = 1, price = 50, sprite = Sprite("Top Hat"), description = "For a fine fall" },
			new UIStore.Hat { saveId = 2, price = 150, sprite = Sprite("Crown"), description = "Fit for a king" } };
		store.ragdolls = new[] {
			new UIStore.Ragdoll { saveId = 0, price = 0, sprite = Sprite("Dummy"), description = "The crash test dummy" },
			new UIStore.Ragdoll { saveId = 1, price = 100, sprite = Sprite("Ninja"), description = "Falls in silence" },
			new UIStore.Ragdoll { saveId = 2, price = 200, sprite = Sprite("Robot"), description = "Made of tin" } };
		var hats = Panel("Hats", storeMenu.transform).transform;
		var dolls = Panel("Dolls", storeMenu.transform, false).transform;
		store.tabs = new[] { hats.gameObject, dolls.gameObject };
		store.tabButtons = new[] { Btn("Hats Tab", storeMenu.transform, () => store.SelectTab(0)).gameObject, Btn("Dolls Tab", storeMenu.transform, () => store.SelectTab(1)).gameObject };
		store.textCoins = UI<Text>("Store Coins", storeMenu.transform);
		store.textHatsPrice = UI<Text>("Hat Price", hats);
		store.textHatsDescription = UI<Text>("Hat Description", hats);
		store.imageHat = UI<Image>("Hat Image", hats);
		store.buttonHatsUnlock = Btn("Unlock Hat", hats, store.UnlockCurrentHat);
		Btn("Hat Left", hats, () => store.SwitchHat(-1));
		Btn("Hat Right", hats, () => store.SwitchHat(1));
		store.textDollsPrice = UI<Text>("Doll Price", dolls);
		store.textDollsDescription = UI<Text>("Doll Description", dolls);
		store.imageDoll = UI<Image>("Doll Image", dolls);
		store.buttonDollsUnlock = Btn("Unlock Doll", dolls, store.UnlockCurrentRagdoll);
		Btn("Doll Left", dolls, () => store.SwitchRagdoll(-1));
		Btn("Doll Right", dolls, () => store.SwitchRagdoll(1));

		Btn("Quit", canvas, ui.Quit);
		Btn("Privacy Policy", canvas, ui.LinkPrivacyPolicy);
		Btn("More Games", canvas, ui.LinkMoreGames);
		Btn("Rate", canvas, ui.LinkRate);
		Btn("Facebook", canvas, ui.LinkFacebook);
		Btn("Twitter", canvas, ui.LinkTwitter);

		var promo = Make<PromoGames>("Promo", null);
		promo.linkAndroidGooglePlayXML = promoServer + "PromoGamesGooglePlay.xml";
		promo.fallbackGameImage = Texture("Fallback Game");
		promo.fallbackGameLinkGooglePlay = "market://details?id=fallback.game";
		promo.backgroundSprite = Sprite("Promo Background");
		promo.closeSprite = Sprite("Close");
	}

	static void Round(GameManager.GameMode mode) {
		var prefabs = Obj("Prefabs", null);
		prefabs.SetActive(false);
		var coin = Make<Coin>("Coin", prefabs.transform);
		coin.gameObject.AddComponent<Collider>();
		coin.coinAudio = Clip("coin");
		coin.effect = Make<PooledObject>("Coin Effect", prefabs.transform).gameObject;
		coin.effect.GetComponent<PooledObject>().pool = "Effects";
		coin.effect.AddComponent<Collider>();
		var bomb = Make<Explosion>("Bomb", prefabs.transform);
		bomb.gameObject.AddComponent<Collider>();
		bomb.destroyAfterExplosion = true;
		bomb.explosionEffect = Make<PooledObject>("Bomb Effect", prefabs.transform).gameObject;
		bomb.explosionAudio = Clip("bomb");
		bomb.explosionForce = 25;
		bomb.explosionScore = 50;

		var ragdoll = Make<Ragdoll>("Bip02", null);
		Bone(ragdoll.gameObject, 5);
		string[] bones = { "Head", "Spine", "L UpperArm", "L Forearm", "R UpperArm", "R Forearm", "L Thigh", "L Calf", "R Thigh", "R Calf" };
		float[] x = { 0, 0, -0.6f, -1.1f, 0.6f, 1.1f, -0.3f, -0.3f, 0.3f, 0.3f }, y = { 1.5f, 0.8f, 1.1f, 0.8f, 1.1f, 0.8f, -0.4f, -1.1f, -0.4f, -1.1f };
		for (int i = 0; i < bones.Length; i++)
			Bone(Obj("Bip02 " + bones[i], ragdoll.transform, x[i], y[i]), i == 0 ? 20 : 10).AddComponent<CharacterJoint>();
		ragdoll.dolls = new[] { "Dummy", "Ninja", "Robot" }.Select(n => Obj(n, ragdoll.transform)).ToList();
		ragdoll.hats = new[] { "Cap", "Top Hat", "Crown" }.Select(n => Obj(n, ragdoll.transform)).ToList();
		ragdoll.hitSounds = new[] { Clip("hit 0"), Clip("hit 1"), Clip("hit 2"), Clip("hit 3") };
		ragdoll.maxRagdollVelocity = 30;
		ragdoll.maxHitForceVolume = 20;
		ragdoll.hitSoundCooldown = 0.5f;

		var camera = Make<Camera>("Main Camera", null);
		camera.gameObject.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 0, -20);
		var follow = camera.gameObject.AddComponent<CameraRagdoll>();
		follow.enabled = false;
		follow.target = ragdoll.transform;
		follow.offset = new Vector3(0, -2, -20);
		follow.minMaxFov = new Vector2(60, 90);
		follow.fovChangeSpeed = 30;
		follow.backgroundColorLevels = new[] { new Color(0.5f, 0.7f, 1), new Color(1, 0.6f, 0.4f), new Color(0.2f, 0.2f, 0.3f) };

		var game = Make<GameManager>("Game", null);
		game.mode = mode;
		game.time = 60;
		game.gameObject.AddComponent<AudioSource>();
		game.gameObject.AddComponent<SoundManager>();
		var input = game.gameObject.AddComponent<RagdollInput>();
		input.tiltPower = 300;
		input.left = TouchArea("Left Button", 0);
		input.right = TouchArea("Right Button", 0.5f);

		var levels = Make<Levels>("Level", null);
		levels.levels = new[] { "Look 1", "Look 2", "Look 3" }.Select(n => Obj(n, levels.transform)).ToArray();
		var generation = levels.gameObject.AddComponent<LevelGeneration>();
		generation.generationDistance = 40;
		generation.levels = Enumerable.Range(1, 3).Select(l => new LevelGeneration.Level {
			parts = new[] { "A", "B" }.Select(p => Part("Level " + l + " Part " + p, prefabs.transform, coin.gameObject, bomb.gameObject)).ToArray() }).ToArray();

		var walls = Make<LevelWalls>("Walls", null);
		foreach (var side in new[] { -8, 8 }) {
			var wall = Obj(side < 0 ? "Wall Left" : "Wall Right", walls.transform, side);
			wall.tag = "Wall";
			wall.AddComponent<Collider>();
		}

		var background = Make<MeshRenderer>("Background", null);
		background.sharedMaterials = new[] { sky };
		var animator = background.gameObject.AddComponent<MaterialAnimator>();
		animator.offsetSpeed = new Vector2(0, 0.1f);
		animator.createMaterialCopy = false;
		animator.wrapModeY = WrapMode.Loop;

		var despawner = Make<PoolOnTrigger>("Despawner", null, 0, 30);
		despawner.gameObject.AddComponent<Collider>();
		despawner.gameObject.AddComponent<ObjectPool>();

		if (mode == GameManager.GameMode.Normal) {
			string[] ends = { "End", "End x2", "End x3" };
			for (int i = 0; i < 3; i++) {
				var end = Make<EndBonus>(ends[i], null, 4 * i - 4, -600);
				end.bonus = (EndBonus.Bonus)i;
				end.gameObject.AddComponent<Collider>();
			}
		}

		var canvas = Panel("Canvas", null).transform;
		var ui = canvas.gameObject.AddComponent<UtilityUI>();
		var elements = canvas.gameObject.AddComponent<UIElements>();
		var settings = canvas.gameObject.AddComponent<UISettings>();

		var selection = Panel("Ragdoll Selection", canvas);
		var selector = selection.AddComponent<RagdollSelector>();
		elements.ragdollSelectionMenu = selection;
		Btn("Start", selection.transform, ui.StartGame);
		selector.hL = Btn("Hat Left", selection.transform, () => selector.SwitchHat(-1));
		selector.hR = Btn("Hat Right", selection.transform, () => selector.SwitchHat(1));
		selector.rL = Btn("Doll Left", selection.transform, () => selector.SwitchRagdoll(-1));
		selector.rR = Btn("Doll Right", selection.transform, () => selector.SwitchRagdoll(1));

		var ingame = Panel("Ingame", canvas, false).transform;
		elements.ingameMenu = ingame.gameObject;
		elements.scoreTextIngame = UI<Text>("Score", ingame);
		elements.timerText = UI<Text>("Timer", ingame);
		(elements.skillIcon1, elements.skillCooldown1, elements.skillCooldown1Text) = Skill(ingame, ui, 0);
		(elements.skillIcon2, elements.skillCooldown2, elements.skillCooldown2Text) = Skill(ingame, ui, 1);
		Btn("Pause", ingame, () => ui.PauseGame(true));

		var pause = Panel("Pause Menu", canvas, false).transform;
		elements.pauseMenu = pause.gameObject;
		Btn("Resume", pause, () => ui.PauseGame(false));
		settings.settings = new[] { new UISettings.Setting {
			saveId = "Controls", options = 2, optionNames = new[] { "Buttons", "Tilt" }, curOptionText = UI<Text>("Controls", pause) } };
		Btn("Controls Left", pause, () => settings.OptionLeft(0));
		Btn("Controls Right", pause, () => settings.OptionRight(0));
		Btn("Main Menu", pause, ui.LoadMainMenu);

		var over = Panel("Game Over", canvas, false).transform;
		elements.gameOverMenu = over.gameObject;
		elements.scoreTextGameOver = UI<Text>("Final Score", over);
		elements.highscoreText = UI<Text>("Highscore", over);
		elements.coinsText = UI<Text>("Coins", over);
		elements.btnDoubleCoins = Btn("Double Coins", over, ui.DoubleCoins);
		elements.btnContinueGame = Btn("Continue", over, ui.MoreTime);
		elements.bonusCoins2x = UI<Image>("Bonus x2", over);
		elements.bonusCoins3x = UI<Image>("Bonus x3", over);
		elements.bonusCoins2x.gameObject.SetActive(false);
		elements.bonusCoins3x.gameObject.SetActive(false);
		Btn("Retry", over, ui.LoadCurrentLevel);
		Btn("Next Level", over, ui.LoadNextLevel);
		Btn("Main Menu", over, ui.LoadMainMenu);
	}

	static GameObject Part(string name, Transform prefabs, GameObject coin, GameObject bomb) {
		var part = Make<LevelPart>(name, prefabs);
		part.height = 12;
		part.itemChance = 0.8f;
		part.minMaxItems = new Vector2(1, 2);
		part.items = new[] { coin, bomb };
		part.itemPositions = new List<GameObject> { Obj("Slot 1", part.transform, -3, -4), Obj("Slot 2", part.transform, 3, -8) };
		Obj("Obstacle", part.transform, 0, -6).AddComponent<Collider>();
		var spinner = Make<TriggerAnimation>("Spinner", part.transform, 5, -2);
		spinner.gameObject.AddComponent<Collider>();
		spinner.gameObject.AddComponent<Animation>();
		spinner.animationName = "Spin";
		spinner.wrapMode = WrapMode.Once;
		spinner.destroyScriptAfter = true;
		return part.gameObject;
	}

	static GameObject Bone(GameObject bone, int score) {
		bone.tag = "Ragdoll";
		bone.AddComponent<Rigidbody>();
		bone.AddComponent<Collider>();
		bone.AddComponent<CollisionScore>().score = score;
		return bone;
	}

	static (Image, Image, Text) Skill(Transform ingame, UtilityUI ui, int slot) {
		string name = "Skill " + (slot + 1);
		var button = Btn(name, ingame, () => ui.UseSkill(slot)).transform;
		return (UI<Image>(name + " Icon", button), UI<Image>(name + " Cooldown", button), UI<Text>(name + " Seconds", button));
	}

	static TouchButton TouchArea(string name, float x) {
		var button = Make<TouchButton>(name, null);
		button.textureButton = Texture(name);
		button.positionTexture = new Vector2(x + 0.15f, 0.8f);
		button.sizeTexture = 0.2f;
		button.positionTouchArea = new Vector2(x, 0.5f);
		button.sizeTouchArea = new Vector2(0.5f, 0.5f);
		return button;
	}

	static GameObject Obj(string name, Transform parent, float x = 0, float y = 0) {
		var g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, 0);
		return g;
	}

	static T Make<T>(string name, Transform parent, float x = 0, float y = 0) where T : Component {
		return Obj(name, parent, x, y).AddComponent<T>();
	}

	static GameObject Panel(string name, Transform parent, bool active = true) {
		var g = Obj(name, parent);
		g.AddComponent<RectTransform>();
		g.SetActive(active);
		return g;
	}

	static T UI<T>(string name, Transform parent) where T : Component {
		return Panel(name, parent).AddComponent<T>();
	}

	static Button Btn(string name, Transform parent, Action onClick) {
		var button = UI<Button>(name, parent);
		button.onClick.AddListener(onClick);
		return button;
	}

	static Texture2D Texture(string name) {
		return new Texture2D(64, 64) { name = name };
	}

	static Sprite Sprite(string name) {
		return UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 64, 64), Vector2.zero, 1);
	}

	static AudioClip Clip(string name) {
		return new AudioClip { name = name };
	}
}
