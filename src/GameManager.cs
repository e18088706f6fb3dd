/*
 * Central game state, reached through a singleton that is found lazily. It tracks score, coins,
 * the mode, the round timer, and two skills with cooldowns, and it switches the menus in
 * UIElements. StartGame begins a round and GameOver ends it once, saving the highscore and coins;
 * the rewarded-ad actions DoubleCoins or ExtendTime may follow. Skills and pausing share
 * Time.timeScale through currentTimeScale.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {

    // Lazy Singleton
    public static GameManager _instance;
    /// <summary>
    /// Awake sets _instance directly; before that, the getter searches the scene for one.
    /// </summary>
    public static GameManager instance
    {
        get
        {
            if (_instance == null) _instance = FindObjectOfType<GameManager>();
            return _instance;
        }
    }

    public enum GameMode
    {
        Normal,
        Time
    }

    public GameMode mode;

    private Utility util;
    private UIElements ui;

    public bool playing;
    
    [HideInInspector]
    public Ragdoll ragdoll;

    [HideInInspector]
    public CameraRagdoll camRagdoll;

    bool watchedAd;
    int curScore;
    int curCoins;
    int savedCoins;

    #region Skills

    [System.Serializable]
    public struct Skill
    {
        public string name;
        public float cooldown;
        public float cooldownCurrent;
        public float duration;
        public Skill(string n, float c, float cc, float d)
        {
            name = n;
            cooldown = c;
            cooldownCurrent = cc;
            duration = d;
        }
    }

    /// <summary>
    /// Maps the two skill button slots to indexes into skills.
    /// </summary>
    int[] skillIds = { 
        0,        1
    };
    /// <summary>
    /// Each skill starts with 5 seconds left on its 15-second cooldown; duration is also in
    /// seconds.
    /// </summary>
    Skill[] skills = {
        new Skill("Skill1", 15, 5, 5),        new Skill("Skill2", 15, 5, 2)
    };

    #endregion

    /// <summary>
    /// The time scale to restore after a pause, which a skill can set below 1.
    /// </summary>
    float currentTimeScale;
    public float time;

    void Awake()
    {
        _instance = this;
    }

    void Start () {

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        currentTimeScale = 1;

        util = Utility.instance;
        ui = UIElements.instance;

        curCoins = 0;
        curScore = 0;
        // Refreshes the score label even before a round starts.
        AddScore(0);

        if (mode != GameMode.Time)
            ui.timerText.gameObject.SetActive(false);

        // Get Skill Icons
        ui.skillIcon1.sprite = GetSkillIcon(0);
        ui.skillIcon2.sprite = GetSkillIcon(1);

    }

    // Update is called once per frame
    void Update()
    {

        if (mode == GameMode.Time && playing)
        {
            time -= Time.deltaTime;
            // Clamps at zero so the timer never shows negative time.
            if (time <= 0) {
                time = 0;
                GameOver();
            }
            ui.timerText.text = FormatedTime(time);
        }

        // Cooldowns only tick during a round and use scaled time, so they stop while paused.
        if (playing) {
            // Update skill buttons
            ui.skillCooldown1.fillAmount = skills[skillIds[0]].cooldownCurrent / skills[skillIds[0]].cooldown;
            // Fill is the fraction of cooldown left, and the label shows whole seconds rounded up,
            // blank at zero; with 4.2 of 15 seconds left that is 0.28 and "5".
            ui.skillCooldown2.fillAmount = skills[skillIds[1]].cooldownCurrent / skills[skillIds[1]].cooldown;
            ui.skillCooldown1Text.text = Mathf.CeilToInt(skills[skillIds[0]].cooldownCurrent) > 0 ? "" + Mathf.CeilToInt(skills[skillIds[0]].cooldownCurrent) : "";
            ui.skillCooldown2Text.text = Mathf.CeilToInt(skills[skillIds[1]].cooldownCurrent) > 0 ? "" + Mathf.CeilToInt(skills[skillIds[1]].cooldownCurrent) : "";

            // Reduce cooldown
            foreach (int sk in skillIds)
                skills[sk].cooldownCurrent = Mathf.Clamp(skills[sk].cooldownCurrent - Time.deltaTime, 0, skills[sk].cooldown);
        }
    }

    #region Interaction

    public void PauseGame(bool b)
    {

        // Resuming restores currentTimeScale instead of 1, so a pause during the slow-motion skill
        // resumes at half speed.
        Time.timeScale = b ? 0 : currentTimeScale;

        ui.ingameMenu.SetActive(!b);
        ui.pauseMenu.SetActive(b);

    }

    public void CollectedCoin()
    {
        curCoins++;
    }

    public void AddScore(int s)
    {
        // Score only grows during a round, but the label is always refreshed.
        if (playing)
            curScore += s;

        ui.scoreTextIngame.text = "Score: " + curScore;
    }

    public void StartGame()
    {

        playing = true;

        // ragdoll must already be set, since it is the first thing used here.
        ragdoll.StartGame();

        Camera.main.gameObject.GetComponent<CameraRagdoll>().enabled = true;
        camRagdoll = Camera.main.gameObject.GetComponent<CameraRagdoll>();
        camRagdoll.ragdoll = ragdoll;

        ui.ragdollSelectionMenu.SetActive(false);
        ui.ingameMenu.SetActive(true);
    }

    void EndGame()
    {

        playing = false;
        ui.ingameMenu.SetActive(false);

    }

    public void GameOver()
    {

        // The playing check makes this run once per round even if it is called again.
        if (playing)
        {

            EndGame();

            ui.gameOverMenu.SetActive(true);
            ragdoll.GameOver();

            // Once an ad has been watched, neither ad button is offered again. Otherwise Normal
            // mode offers doubled coins and Time mode offers more time.
            if (watchedAd)
            {
                if (ui.btnDoubleCoins != null)
                    ui.btnDoubleCoins.gameObject.SetActive(false);

                if (ui.btnContinueGame != null)
                    ui.btnContinueGame.gameObject.SetActive(false);
            }
            else
            {
                if (ui.btnDoubleCoins != null)
                    ui.btnDoubleCoins.gameObject.SetActive(mode == GameMode.Normal);

                if (ui.btnContinueGame != null)
                    ui.btnContinueGame.gameObject.SetActive(mode == GameMode.Time);
            }

            ui.scoreTextGameOver.text = "Score: " + curScore;

            // Highscores are kept separately for each mode and level.
            int cHighscore = Serialization.GetHighscore((int)mode, util.levelToLoad);
            if (curScore > cHighscore)
            {
                ui.highscoreText.text = "New Highscore: " + curScore;
                Serialization.SetHighscore((int)mode, util.levelToLoad, curScore);
            }
            else
            {
                ui.highscoreText.text = "Highscore: " + cHighscore;
            }

            ui.coinsText.text = "Coins: " + curCoins;

            // Serialize Coins
            int allCoins = Serialization.GetCoins() + curCoins - savedCoins;
            // savedCoins records how much of curCoins is already in storage, so only the
            // difference is added. With 100 stored and 10 collected, storage becomes 110; after
            // DoubleCoins raises curCoins to 20 it becomes 120, not 130.
            savedCoins = curCoins;
            Serialization.SetCoins(allCoins);

            // Freeze ragdoll if time mode is active and watched ad = false
            if (mode == GameMode.Time && !watchedAd)
                ragdoll.Freeze(true);
        }
    }

    public string FormatedTime(float t)
    {
        // Whole minutes and zero-padded seconds, with the fraction dropped: 75.9 seconds gives
        // "1:15".
        return string.Format("{0}:{1:00}", (int)t / 60, (int)t % 60);
    }

    public void DoubleReward()
    {
        curCoins += curCoins;
        ui.bonusCoins2x.gameObject.SetActive(true);
    }

    public void TripleReward()
    {
        // Adds twice the current coins, which triples the total.
        curCoins += curCoins * 2;
        ui.bonusCoins3x.gameObject.SetActive(true);
    }

    public void DoubleCoins()
    {

        // Marking the ad as watched hides both ad buttons at any later GameOver.
        watchedAd = true;

        curCoins += curCoins;
        ui.coinsText.text = "Coins: " + curCoins;

        // Serialize Coins
        int allCoins = Serialization.GetCoins() + curCoins - savedCoins;
        savedCoins = curCoins;
        Serialization.SetCoins(allCoins);

        ui.btnDoubleCoins.gameObject.SetActive(false);

        util.ShowRewardedUnityAd();

    }

    public void ExtendTime()
    {

        watchedAd = true;
        playing = true;
        // Resumes the round with 60 seconds and unfreezes the ragdoll that GameOver froze in Time
        // mode.
        time = 60;

        ui.gameOverMenu.SetActive(false);
        ui.ingameMenu.SetActive(true);
        ragdoll.Continue();
        ragdoll.Freeze(false);

        util.ShowRewardedUnityAd();

    }

    void UseSkill(int i)
    {
        // The full cooldown restarts before the skill's effect begins.
        skills[i].cooldownCurrent = skills[i].cooldown;
        if (i == 0) StartCoroutine(Skill0());
        else if (i == 1) StartCoroutine(Skill1());
    }

    Sprite GetSkillIcon(int i)
    {
        // Tries a per-index icon such as SkillIcons/Icon0 and falls back to the shared
        // SkillIcons/Icon.
        Sprite icon = Resources.Load("SkillIcons/Icon" + i, typeof(Sprite)) as Sprite;
        if (icon == null)
            icon = Resources.Load("SkillIcons/Icon", typeof(Sprite)) as Sprite;

        return icon;
    }

    #endregion

    // Button Callbacks
    public void UseSkillButton(int i)
    {
        // i is a button slot, translated through skillIds; a press during cooldown does nothing.
        if (skills[skillIds[i]].cooldownCurrent <= 0) UseSkill(skillIds[i]);
    }

    #region Skill Implementations

    IEnumerator Skill0()
    {

        // currentTimeScale is set as well, so a pause during the skill resumes at this speed.
        Time.timeScale = currentTimeScale = 0.5f;

        // WaitForSeconds counts scaled time, so at half speed a 5-second duration lasts about 10
        // real seconds.
        yield return new WaitForSeconds(skills[0].duration);

        Time.timeScale = currentTimeScale = 1;

    }
    IEnumerator Skill1()
    {
        float timer = 0;
        // Pushes the ragdoll upward every frame until duration seconds of scaled time have passed.
        while (timer < skills[1].duration)
        {
            ragdoll.AddForce(Vector3.up, 100000);
            timer += Time.deltaTime;
            yield return null;
        }
    }

    #endregion

}
