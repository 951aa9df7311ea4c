/*
 * Drives the game's menu flow: a GameStateEnum value decides what Escape does, a container of
 * named secondary panels slides in and out vertically, and the continue and restart frames slide
 * in from the right. After a loss, ShowContinue runs a countdown tween that ends in ShowRestart
 * unless a rewarded ad or an ad-free continue resumes play first. A timed reward is kept as a
 * timestamp in SPlayerPrefs. A one-second repeating UpdateRewardTimer shows the time left or
 * pulses the gift button, and CollectReward restarts the countdown. Local notifications are
 * rescheduled at start, and connectivity events show or hide the reward button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Globalization;

public class MenuController : MonoBehaviour
{
    /// <summary>
    /// Update maps Escape through this value: StateMenu toggles the quit popup, StateSubmenu
    /// returns to the main panel, StateRestart goes home, and StateIngame does nothing.
    /// </summary>
    public enum GameStateEnum
    {
        StateMenu, StateSubmenu, StateIngame, StateRestart
    }

    [System.Serializable]
    public class SecondaryPanel
    {
        public string Name;
        public GameObject Panel;
    }

    /// <summary>
    /// Set by the first instance that runs Awake; other scripts reach the menu through it.
    /// </summary>
    public static MenuController instance = null;

    [Header("Base panels")]
    public GameObject MainMenu;
    public GameObject SecondaryContainer;
    public GameObject Ingame;
    [Space(10)]
    [Header("Screens in main panel")]
    public GameObject HomeScreen;
    public GameObject RestartScreen;
    public GameObject ContinueScreen;
    [Space(10)]
    [Header("Screens in secondary panel")]
    public SecondaryPanel[] Panels;
    [Space(10)]
    [Header("Objects in continue/restart screens")]
    public GameObject HighScore;
    public Slider ContinueProgress;
    public GameObject RewardButton;
    public GameObject ContinueButton;
    public Image CakeImage;
    [Space(10)]
    [Header("Quit Menu")]
    public GameObject QuitPanel;
    public GameObject QuitPopup;
    [Space(10)]
    [Header("Processing screen")]
    public GameObject ProcessingPanel;
    [Space(10)]
    public CanvasGroup mainCG;

    public TMP_Text RewardTimer;
    public Image GiftButton;
    /// <summary>
    /// Panel currently shown in the secondary container; cleared to null by BackToMain.
    /// </summary>
    SecondaryPanel active;
    /// <summary>
    /// Countdown tween of the continue screen, kept so it can be killed or paused before its
    /// completion callback shows the restart screen.
    /// </summary>
    Tween progressTween;
    /// <summary>
    /// Time of the last collected reward; with Game.Config.TimeRewardSeconds it gives the countdown
    /// in CalcTimeToNewReward.
    /// </summary>
    DateTime lastReward;

    /// <summary>
    /// Stays false until NetworkManager raises ConnectivityChanged, so ShowContinue and ShowRestart
    /// treat the game as offline until then.
    /// </summary>
    bool hasInternet;
    GameStateEnum gameState;
    public GameStateEnum GameState { get { return gameState; } }

    /// <summary>
    /// Flipped on every timer tick once the reward is ready, so the gift button pulse plays on
    /// every second tick.
    /// </summary>
    bool RewardBounce;

    void Awake()
    {
        if (instance == null)
            instance = this;
        // Subscribed here and removed in OnDestroy, so a destroyed menu gets no further
        // connectivity callbacks.
        NetworkManager.ConnectivityChanged += ConnectivityChanged;
        ProcessingPanel.SetActive(false);
        QuitPanel.SetActive(false);
    }

    void OnDestroy()
    {
        NetworkManager.ConnectivityChanged -= ConnectivityChanged;
    }

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        gameState = GameStateEnum.StateMenu;
        // One hour in milliseconds; the notification delays here are built in milliseconds, like
        // timeleft * 1000 below.
        int hour = 3600000;
        // Each launch cancels the three repeating channels and re-arms them to fire first after
        // 24, 48 and 72 hours and then every 72 hours, so the delays count from the latest start.
        LocalNotification.CancelNotification(Game.Config.ReminderNotificationChannel);
        LocalNotification.CancelNotification(Game.Config.SkinsNotificationChannel);
        LocalNotification.CancelNotification(Game.Config.CookiesNotificationChannel);
        LocalNotification.SendRepeatingNotification(Game.Config.ReminderNotificationChannel, 24L * hour, 72L * hour, Game.Config.ReminderNotificationTitle, Game.Config.ReminderNotificationMessage, new Color32(255, 255, 255, 255), true, true, true, "app_icon", null, "default");
        LocalNotification.SendRepeatingNotification(Game.Config.SkinsNotificationChannel, 48L * hour, 72L * hour, Game.Config.SkinsNotificationTitle, Game.Config.SkinsNotificationMessage, new Color32(255, 255, 255, 255), true, true, true, "app_icon", null, "default");
        LocalNotification.SendRepeatingNotification(Game.Config.CookiesNotificationChannel, 72L * hour, 72L * hour, Game.Config.CookiesNotificationTitle, Game.Config.CookiesNotificationMessage, new Color32(255, 255, 255, 255), true, true, true, "app_icon", null, "default");

        // Every secondary panel and their container start hidden, leaving only the home screen of
        // the main menu visible.
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].Panel.SetActive(false);
        }
        SecondaryContainer.SetActive(false);
        MainMenu.SetActive(true);
        Ingame.SetActive(false);
        HideFrames();
        HomeScreen.SetActive(true);
        // On first run the countdown starts now; the timestamp uses a fixed invariant format so
        // the parse below and CollectReward agree on any device locale.
        if (!SPlayerPrefs.HasKey(Game.Config.LastTimeReward))
        {
            lastReward = DateTime.Now;
            SPlayerPrefs.SetString(Game.Config.LastTimeReward, lastReward.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        }
        else
        {
            // A stored value that fails to parse falls back to now, which restarts the full
            // countdown instead of aborting Start.
            try
            {
                lastReward = DateTime.Parse(SPlayerPrefs.GetString(Game.Config.LastTimeReward, string.Empty), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                lastReward = DateTime.Now;
            }
        }
        // A reward notification is scheduled only when more than 5 seconds remain; with 3600
        // seconds left it is set 3,600,000 ms ahead.
        int timeleft = CalcTimeToNewReward();
        if (timeleft > 5)
            LocalNotification.SendNotification(Game.Config.RewardNotificationChannel, timeleft * 1000, Game.Config.RewardNotificationTitle, Game.Config.RewardNotificationMessage, new Color32(255, 255, 255, 255), true, true, true, "app_icon", null, "default");
        // UpdateRewardTimer is invoked by its name as a string, so renaming the method stops the
        // timer without a compile error.
        InvokeRepeating("UpdateRewardTimer", 1f, 1f);
    }

    /// <summary>
    /// Returns the seconds left until the next reward, clamped to 0..TimeRewardSeconds. With
    /// TimeRewardSeconds 3600 and 1000 seconds elapsed it returns 2600; after 4000 seconds it
    /// returns 0; if lastReward lies in the future, the raw value exceeds 3600 and is capped at
    /// 3600.
    /// </summary>
    int CalcTimeToNewReward() 
    {
        int time = Game.Config.TimeRewardSeconds - (int)((DateTime.Now - lastReward).TotalSeconds);
        if (time < 0)
            time = 0;
        if (time > Game.Config.TimeRewardSeconds)
            time = Game.Config.TimeRewardSeconds;
        return time;
    }

    void UpdateRewardTimer()
    {
        int time = CalcTimeToNewReward();
        if (time > 0)
        {
            RewardTimer.gameObject.SetActive(true);
            // For 2600 seconds this shows "0:43:20"; minutes and seconds are padded to two digits,
            // hours are not.
            TimeSpan tp = TimeSpan.FromSeconds(time);
            string remain = string.Format("{0}:{1:D2}:{2:D2}", tp.Hours, tp.Minutes, tp.Seconds);
            RewardTimer.SetText(remain);
            // When a tick lands on exactly 3 seconds left, the scheduled reward notification is
            // cancelled while the app is running.
            if (time == 3)
                LocalNotification.CancelNotification(Game.Config.RewardNotificationChannel);
        }
        else
        {
            RewardBounce = !RewardBounce;
            RewardTimer.gameObject.SetActive(false);
            if (RewardBounce)
            {
                // The current color is kept so the sequence can flash the button white together
                // with a scale punch and then tween back to that color.
                Color colour = GiftButton.color;
                Sequence seq = DOTween.Sequence();
                seq.Append(GiftButton.DOColor(new Color(1, 1, 1, 1), 0.15f).SetEase(Ease.InCubic));
                seq.Join(GiftButton.transform.DOPunchScale(new Vector3(.2f, .2f, .2f), 0.4f, 10, 1f));
                seq.Append(GiftButton.DOColor(colour, 0.15f).SetEase(Ease.OutCubic));
            }
        }
    }

    /// <summary>
    /// Uses whether QuitPanel is active as the toggle state. Closing shrinks the popup from 1 to
    /// 0.5 and deactivates the panel only when that tween completes; opening activates the panel
    /// first and grows the popup to 1 with an overshoot.
    /// </summary>
    public void ToggleQuit()
    {
        if (QuitPanel.activeSelf)
        {
            QuitPopup.transform.localScale = new Vector3(1f, 1f, 1f);
            QuitPopup.transform.DOScale(0.5f, 0.15f).SetEase(Ease.InCubic).OnComplete(()=> QuitPanel.SetActive(false));
        }
        else
        {
            QuitPanel.SetActive(true);
            QuitPopup.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            QuitPopup.transform.DOScale(1, 0.3f).SetEase(Ease.OutBack, 2.3f);
        }
    }

    public void ShowProcessingScreen(bool show)
    {
        ProcessingPanel.SetActive(show);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    void Update()
    {
        // Unity also reports the Android back button as KeyCode.Escape, so this branch handles
        // both.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (gameState == GameStateEnum.StateMenu)
                ToggleQuit();
            else if (gameState == GameStateEnum.StateSubmenu)
                BackToMain();
            else if (gameState == GameStateEnum.StateRestart)
                Home();
        }
    }

    /// <summary>
    /// True while a game is running; BackToMain uses it to return to StateIngame rather than
    /// StateMenu.
    /// </summary>
    bool ingame;
    /// <summary>
    /// Direction of the last ShowSecondaryPanel call, so HidePanel slides the container out the
    /// same way it came in.
    /// </summary>
    bool bottomDir;

    public void ShowSecondaryPanelTop(string _panel)
    {
        ShowSecondaryPanel(_panel, false);
    }

    public void ShowSecondaryPanelBottom(string _panel)
    {
        ShowSecondaryPanel(_panel, true);
    }

    /// <summary>
    /// Shows the skins panel and selects the requested category when any skin is available,
    /// otherwise the "noskins" panel; both slide in from the bottom.
    /// </summary>
    public void ShowSkinPanel(string category)
    {
        if (SkinManager.instance.SkinsAvailable())
        {
            ShowSecondaryPanelBottom("skins");
            SkinMenu.instance.ShowSkinCategory(category);
        }
        else
        {
            ShowSecondaryPanelBottom("noskins");
        }
    }

    /// <summary>
    /// Hides every panel and picks the one whose Name equals _panel; with duplicate names the last
    /// match wins. The state becomes StateSubmenu before the lookup, so Escape then calls
    /// BackToMain.
    /// </summary>
    void ShowSecondaryPanel(string _panel, bool bottom = false)
    {
        bottomDir = bottom;
        gameState = GameStateEnum.StateSubmenu;
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].Panel.SetActive(false);
            if (Panels[i].Name == _panel)
                active = Panels[i];
        }
        if (active == null)
        {
            Debug.LogError("Secondary panel not found!");
            return;
        }
        active.Panel.SetActive(true);
        ShowPanel(SecondaryContainer, bottom);
    }

    public void BackToMain()
    {
        if (ingame)
            gameState = GameStateEnum.StateIngame;
        else
            gameState = GameStateEnum.StateMenu;
        HidePanel(SecondaryContainer);
        active = null;
    }

    /// <summary>
    /// Leaves the restart screen for the main menu: clears the ingame flag, hides the game view,
    /// slides the restart frame out and tells Gameplay the round ended.
    /// </summary>
    public void Home()
    {
        ingame = false;
        gameState = GameStateEnum.StateMenu;
        Ingame.SetActive(false);
        HideFrame(RestartScreen);
        MenuAnimator.instance.AnimateMainIn(true);
        Gameplay.instance.onEnd();
    }

    /// <summary>
    /// Without internet and without ad-free continues the restart screen is shown directly.
    /// Otherwise the continue frame shows the selected projectile skin, and the progress bar drains
    /// from 1 to 0 over ContinueDuration after a 0.4 s delay; if it empties, the continue frame
    /// leaves and the restart screen appears at once.
    /// </summary>
    public void ShowContinue()
    {
        if (!hasInternet && !AdManager.instance.AdFreeContinues())
        {
            ShowRestart(false);
            return;
        }
        MenuAnimator.instance.AnimateCurrencySettings(false);
        CakeImage.sprite = SkinManager.instance.FindSkinById(SkinManager.instance.GetSelectedSkin(Game.Config.ProjectilesCategory)).SkinPreview;
        MenuAnimator.instance.HideButtons();
        HideFrames();
        ShowFrame(ContinueScreen);
        ContinueProgress.value = 1;
        progressTween = DOTween.To(() => ContinueProgress.value, x => ContinueProgress.value = x, 0, Game.Config.ContinueDuration)
                            .SetDelay(0.4f).OnComplete(() => 
                                                       {
                                                           HideFrame(ContinueScreen);
                                                           ShowRestart(true);
                                                       });
        if (AdManager.instance.AdFreeContinues())
            ContinueButton.GetComponent<ContinueButton>().SetAdFreeContinues();
    }

    /// <summary>
    /// Skips the countdown; killing the tween first keeps its completion callback from showing the
    /// restart screen a second time.
    /// </summary>
    public void ContinueToRestart()
    {
        if (progressTween != null)
            progressTween.Kill();
        HideFrame(ContinueScreen);
        ShowRestart(true);
    }

    /// <summary>
    /// fromContinue means the continue frame is already sliding out, so the restart frame is placed
    /// at the center at once instead of sliding in after the default delay. The reward button is
    /// only switched on here; offline it keeps whatever ConnectivityChanged last set.
    /// </summary>
    public void ShowRestart(bool fromContinue = false)
    {
        gameState = GameStateEnum.StateRestart;
        MenuAnimator.instance.ShowButtons();
        if (hasInternet)
            RewardButton.SetActive(true);
        if (!fromContinue)
        {
            HideFrames();
            ShowFrame(RestartScreen);
        }
        else
        {
            MenuAnimator.instance.AnimateCurrencySettings(true);
            ShowFrameInstant(RestartScreen);
        }
    }

    /// <summary>
    /// Deactivates both frames at once, with no animation.
    /// </summary>
    public void HideFrames()
    {
        RestartScreen.SetActive(false);
        ContinueScreen.SetActive(false);
    }

    /// <summary>
    /// Slides the container half a screen beyond the edge chosen by bottomDir and deactivates it
    /// when the move finishes.
    /// </summary>
    void HidePanel(GameObject p)
    {
        if (bottomDir)
            p.transform.DOMoveY(-Screen.height / 2f, .5f).SetEase(Ease.OutCubic).OnComplete(() => p.SetActive(false));
        else
            p.transform.DOMoveY(Screen.height * 1.5f, .5f).SetEase(Ease.OutCubic).OnComplete(() => p.SetActive(false));
    }

    /// <summary>
    /// Starts the panel half a screen beyond the chosen edge and slides it to the vertical center
    /// with an overshoot; on a 1920-pixel-high screen it moves from -960 or 2880 to 960.
    /// </summary>
    void ShowPanel(GameObject p, bool bottom)
    {
        if (bottom)
            p.transform.position = new Vector3(p.transform.position.x, -Screen.height / 2f, p.transform.position.z);
        else
            p.transform.position = new Vector3(p.transform.position.x, Screen.height * 1.5f, p.transform.position.z);
        p.SetActive(true);
        p.transform.DOMoveY(Screen.height / 2f, .5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Frames leave to the right, to 1.5 screen widths, and are deactivated when the move
    /// completes.
    /// </summary>
    void HideFrame(GameObject p)
    {
        p.transform.DOMoveX(Screen.width * 1.5f, .5f).SetEase(Ease.OutCubic).OnComplete(() => p.SetActive(false));
    }

    /// <summary>
    /// Re-enables input on the main canvas group, places the frame 1.5 screen widths to the right
    /// and slides it to the center after the delay.
    /// </summary>
    void ShowFrame(GameObject p, float delay = 0.3f)
    {
        mainCG.blocksRaycasts = true;
        p.transform.position = new Vector3(Screen.width * 1.5f, p.transform.position.y, p.transform.position.z);
        p.SetActive(true);
        p.transform.DOMoveX(Screen.width / 2f, .5f).SetEase(Ease.OutBack).SetDelay(delay);
    }

    void ShowFrameInstant(GameObject p)
    {
        mainCG.blocksRaycasts = true;
        p.transform.position = new Vector3(Screen.width / 2f, p.transform.position.y, p.transform.position.z);
        p.SetActive(true);
    }

    public void SetHighScore(bool active)
    {
        HighScore.SetActive(active);
    }

    public void StartGame()
    {
        // Menu input is blocked while playing; ShowFrame and ShowFrameInstant turn it back on.
        mainCG.blocksRaycasts = false;
        ingame = true;
        gameState = GameStateEnum.StateIngame;
        MenuAnimator.instance.AnimateMainOut();
        StartCoroutine(CoStartGame());
    }

    /// <summary>
    /// Gameplay prepares first; 0.8 s later, while the main menu animates out, the game is reset
    /// and the game view is shown.
    /// </summary>
    IEnumerator CoStartGame()
    {
        Gameplay.instance.onPreStart();
        yield return new WaitForSeconds(.8f);
        GameController.instance.ResetGame();
        Ingame.SetActive(true);
    }

    /// <summary>
    /// Restarting from the restart screen ends the current round with LoseGame, resets at once and
    /// slides the restart frame away.
    /// </summary>
    public void RestartGame()
    {
        mainCG.blocksRaycasts = false;
        ingame = true;
        gameState = GameStateEnum.StateIngame;
        MenuAnimator.instance.HideButtonsAnim();
        Gameplay.instance.LoseGame();
        GameController.instance.ResetGame();
        HideFrame(RestartScreen);
    }

    public void RequestAdCurrency()
    {
        // Only the result callback acts: AdCurrencyRewarded adds the ad reward currency when it
        // receives true.
        AdManager.instance.ShowRewardBasedVideo(() => { }, AdCurrencyRewarded);
    }

    public void AdCurrencyRewarded(bool success)
    {
        if (success)
        {
            AnalyticsController.instance.SendPurchaseAction(AnalyticsController.PurchaseType.Reward, Game.Config.Plus50fake);
            GameController.instance.AddCurrency(Game.Config.CurrencyAdReward);
        }
    }

    public void RequestAdContinue()
    {
        // With ad-free continues the reward path runs at once, without an ad.
        if (AdManager.instance.AdFreeContinues())
        {
            AdContinueRewarded(true);
            return;
        }
        AdManager.instance.ShowRewardBasedVideo(() => { }, AdContinueRewarded);
    }

    /// <summary>
    /// On success the countdown tween is paused so its completion cannot open the restart screen,
    /// menu input is blocked, the game continues, and both frames slide out.
    /// </summary>
    public void AdContinueRewarded(bool success)
    {
        if (success)
        {
            if (progressTween != null)
                progressTween.Pause();
            AnalyticsController.instance.SendPurchaseAction(AnalyticsController.PurchaseType.Reward, Game.Config.Continue);
            mainCG.blocksRaycasts = false;
            MenuAnimator.instance.AnimateCurrencySettings(true);
            MenuAnimator.instance.HideButtons();
            GameController.instance.ContinueGame();
            gameState = GameStateEnum.StateIngame;
            HideFrame(ContinueScreen);
            HideFrame(RestartScreen);
        }
    }

    /// <summary>
    /// Does nothing while the countdown runs. Otherwise the new timestamp is saved in the format
    /// Start parses, the currency is granted, and a notification is scheduled a full
    /// TimeRewardSeconds ahead to match the restarted countdown.
    /// </summary>
    public void CollectReward()
    {
        int time = CalcTimeToNewReward();
        if (time > 0)
            return;
        lastReward = DateTime.Now;
        SPlayerPrefs.SetString(Game.Config.LastTimeReward, lastReward.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture));
        GameController.instance.AddCurrency(Game.Config.CurrencyTimeReward);
        AnalyticsController.instance.SendPurchaseAction(AnalyticsController.PurchaseType.DailyReward, Game.Config.Plus150fake);
        time = Game.Config.TimeRewardSeconds;
        LocalNotification.SendNotification(Game.Config.RewardNotificationChannel, time * 1000, Game.Config.RewardNotificationTitle, Game.Config.RewardNotificationMessage, new Color32(255, 255, 255, 255), true, true, true, "app_icon", null, "default");
    }

    /// <summary>
    /// Any earlier screenshot is deleted first so DelayedShare waits for the new capture instead of
    /// sharing the old file.
    /// </summary>
    public void ShareScreenshot()
    {
        string screenShotPath = Application.persistentDataPath + "/screenshot.png";
        if (System.IO.File.Exists(screenShotPath))
            System.IO.File.Delete(screenShotPath);
        ScreenCapture.CaptureScreenshot("screenshot.png");
        StartCoroutine(DelayedShare(screenShotPath));
    }

    /// <summary>
    /// The capture is written to disk later, so the file's existence is polled every 0.05 s before
    /// it is handed to the share sheet.
    /// </summary>
    IEnumerator DelayedShare(string screenShotPath)
    {
        while (!System.IO.File.Exists(screenShotPath))
            yield return new WaitForSeconds(0.05f);
        NativeShare.Share(null, screenShotPath, string.Empty, string.Empty, "image/png");
    }

    #region Internet engine

    /// <summary>
    /// Records connectivity for ShowContinue and ShowRestart and shows or hides the reward button
    /// to match.
    /// </summary>
    void ConnectivityChanged(bool _internet)
    {
        hasInternet = _internet;
        if (RewardButton != null)
            RewardButton.SetActive(hasInternet);
    }

    #endregion
}
