using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

using UnityEngine.Analytics;

using UnityEngine.Monetization;
public class MainInterface : MonoBehaviour
{
    GameController gameController;
    public Transform startMenu;
    public Transform startButton;
    public Transform shopButton;
    public Transform optionsButton;
    public Transform titleImage;
    public Transform titleImage2;
    public Transform gpgButton;
    public Transform leaderboardsButton;
    public Transform acheivementButton;
    public Text bestScoreStartText;

    public Transform pauseMenu;
    public Transform resumeButton;
    public Transform menuButtonFromPause;
    public Transform muteButtonFromPause;

    public Transform endMenu;
    public Transform continueButton;
    public Transform continueAdButton;
    public Transform restartButton;
    public Text endScoreText;
    public Text endBestScoreText;
    public Text newBestText;
    public Transform continueFrame;
    public Transform continueFrameTimer;
    public float continueTime = 6; //Time to continue before buttons go away.
    public Text diamondsEarnedText;
    public Transform rateButton;
    public Transform doubleDiamondsButton;

    public Text coinsText;

    public Text tutorialText;

    public Transform inGameMenu;
    public Transform pauseButton;

    public Transform shopMenu;
    public Image shopImage;
    public Image shopFrame;
    public Button buyButton;
    public Text shopText;
    public Transform prevButton;
    public Transform nextButton;
    public Transform shopBackButton;
    public Transform lockImage;
    public Text shopUnlockedText;

    public Transform optionsMenu;
    public Transform optionsBackButton;
    public Transform optionsMuteButton;
    public Transform optionsPrivacyButton;

    public Transform gpgMenu;
    public Transform gpgMenuLogo;
    public Text gpgTitleText;
    public Text gpgDescText;
    public Transform gpgLoginOutButton;
    public Transform gpgBackButton;

    public Transform quitMenu;
    public Text quitText;
    public Transform quitYesButton;
    public Transform quitNoButton;
    public Image hideImage;

    public enum MenuState { START_MENU, PAUSE_MENU, END_MENU, GAMEPLAY, SHOP_MENU, OPTIONS_MENU, GPG_MENU, QUIT_MENU};

    MenuState menuState;

    int shownPlayer; //Player that's shown on shop menu.

    const float tweenInTime = 0.35f;
    const float tweenOutTime = 0.25f;
    const float tweenDelayInterval = 0.07f;

    bool continueTiming;
    float continueTimer;

    string rewardType;

    float lastAdShownAt = 0f;

    Coroutine gpgStatus;
    Coroutine tut;
    Coroutine adWait;

    void Start()
    {
        gameController = FindObjectOfType<GameController>();
        ShowStartMenu();
        DOTween.defaultTimeScaleIndependent = true; //Use unscaled time with the tweens, so pausing works re: tweens.

        #if UNITY_ADS
        // Set this to true for testing. Before submitting your game
        // to the stores, remember to set it to false!
        bool testMode = false;
        string gameId = "YOUR_UNITY_ADS_GAME_ID";
        Monetization.Initialize (gameId, testMode);
        #endif
    }

    void Update()
    {
        if(continueTiming)
        {
            continueTimer += Time.deltaTime;
            continueFrameTimer.localScale = Vector3.one * (continueTimer/continueTime);
            if(continueTimer >= continueTime)
                EndContinueTimer();
        }

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            switch(menuState)
            {
                case MenuState.GAMEPLAY:
                    ClickedPause();
                    break;

                case MenuState.END_MENU:
                    ClickedRestart();
                    break;

                case MenuState.GPG_MENU:
                    ClickedBackFromGPGMenu();
                    break;

                case MenuState.OPTIONS_MENU:
                    ClickedBackFromOptions();
                    break;

                case MenuState.PAUSE_MENU:
                    ClickedResume();
                    break;

                case MenuState.SHOP_MENU:
                    ClickedBackFromShop();
                    break;

                case MenuState.START_MENU:
                    Debug.Log("ASK TO QUIT");
                    HideStartMenu();
                    ShowQuitMenu();
                    break;

                case MenuState.QUIT_MENU:
                    Debug.Log("NO QUIT");
                    HideQuitMenu();
                    ShowStartMenu();
                    break;
            }
        }
    }
    
    public void ClickedStart()
    {
        DOTween.CompleteAll();
        gameController.sfxManager.PlayClickSound();
        menuState = MenuState.GAMEPLAY;
        gameController.StartGame();
        HideStartMenu();
    }

    public void ClickedRestart()
    {
        gameController.sfxManager.PlayClickSound();
        menuState = MenuState.GAMEPLAY;
        gameController.Restart();
        HideEndMenu();
        ShowStartMenu();
    }

    public void ClickedContinue()
    {
        gameController.sfxManager.PlayClickSound();
        menuState = MenuState.GAMEPLAY;
        gameController.ContinueForCoins();
        HideEndMenu();
    }

    public void ClickedContinueAd()
    {
        gameController.sfxManager.PlayClickSound();
        ShowRewardedAd("continue");
        gameController.Pause();
    }

    public void ClickedPause()
    {
        gameController.sfxManager.PlayClickSound();
        HideInGameMenu();
        ShowPauseMenu();
        gameController.Pause();
    }

    public void ClickedResume()
    {
        gameController.sfxManager.PlayClickSound();
        menuState = MenuState.GAMEPLAY;
        ShowInGameMenu();
        HidePauseMenu();
        gameController.Unpause();
    }

    public void ClickedShop()
    {
        gameController.sfxManager.PlayClickSound();
        HideStartMenu();
        ShowShopMenu();
    }

    public void ClickedOptions()
    {
        gameController.sfxManager.PlayClickSound();
        HideStartMenu();
        ShowOptionsMenu();
    }

    public void ClickedBackFromOptions()
    {
        gameController.sfxManager.PlayClickSound();
        HideOptionsMenu();
        ShowStartMenu();
    }

    public void ClickedMuteFromOptions()
    {
        gameController.sfxManager.PlayClickSound();
        if(gameController.sfxManager.isMuted())
        {
            optionsMuteButton.GetComponentInChildren<Text>().text = "Mute";
            gameController.sfxManager.Unmute();
        }
        else
        {
            optionsMuteButton.GetComponentInChildren<Text>().text = "Unmute";
            gameController.sfxManager.Mute();
        }
    }

    public void ClickedPrivacyFromOptions()
    {
        gameController.sfxManager.PlayClickSound();
        Application.OpenURL("http://www.quamelix.example/privacy/blastabout");
    }

    public void ClickedMuteFromPause()
    {
        gameController.sfxManager.PlayClickSound();
        if(gameController.sfxManager.isMuted())
        {
            muteButtonFromPause.GetComponentInChildren<Text>().text = "Mute";
            gameController.sfxManager.Unmute();
        }
        else
        {
            muteButtonFromPause.GetComponentInChildren<Text>().text = "Unmute";
            gameController.sfxManager.Mute();
        }
    }
    public void ClickedMenuFromPause()
    {
        gameController.sfxManager.PlayClickSound();
        menuState = MenuState.GAMEPLAY;
        PlayerController player = gameController.GetPlayer();
        if(player != null)
        {

            player.PlayerDied("GaveUp");
            gameController.Unpause(true); 
            gameController.Restart();
            HidePauseMenu();
            ShowStartMenu();
        }
        else
        {
            gameController.Unpause(true);
            HidePauseMenu();
        }
    }
    
    public void ClickedBackFromShop()
    {
        gameController.sfxManager.PlayClickSound();
        HideShopMenu();
        ShowStartMenu();
    }

    public void ClickedShopNextButton()
    {
        gameController.sfxManager.PlayClickSound();
        shownPlayer += 1;
        if(shownPlayer >= gameController.palette.palletes.Length)
            shownPlayer = 0;
        shopText.text = (shownPlayer+1) +"/"+ gameController.palette.palletes.Length;
        SwitchShopPlayer();
    }

    public void ClickedShopPrevButton()
    {
        gameController.sfxManager.PlayClickSound();
        shownPlayer -= 1;
        if(shownPlayer < 0)
            shownPlayer = gameController.palette.palletes.Length-1;
        shopText.text = (shownPlayer+1) +"/"+ gameController.palette.palletes.Length;
        SwitchShopPlayer();
    }

    void SwitchShopPlayer()
    {
        shopImage.sprite = gameController.palette.palletes[shownPlayer].playerSprite;
        if(gameController.palette.palletes[shownPlayer].unlocked)
        {
            gameController.palette.SwitchPalette(shownPlayer);
            gameController.ResetPalette();
            SwitchPalette(gameController.palette.palletes[shownPlayer]);

            shopImage.color = Color.white;
            buyButton.gameObject.SetActive(false);
            lockImage.GetComponent<Image>().enabled = false;
        }
        else
        {
            int cost = gameController.palette.palletes[shownPlayer].cost;
            buyButton.gameObject.SetActive(true);
            buyButton.GetComponentInChildren<Text>().text = cost.ToString();

            if(cost > gameController.GetCoins())
                buyButton.interactable = false;
            else
                buyButton.interactable = true;

            SwitchPalette(gameController.palette.curPallete);
            shopImage.color = Color.black;
            lockImage.GetComponent<Image>().enabled = true;
        }
    }

    public void ClickedShopBuyButton()
    {
        gameController.sfxManager.PlayClickSound();
        int cost = gameController.palette.palletes[shownPlayer].cost;
        if(gameController.GetCoins() >= cost)
        {
            gameController.PlayerLostCoin(cost);
            gameController.palette.UnlockPalette(shownPlayer);
            SwitchShopPlayer();
            shopUnlockedText.text =  gameController.palette.GetHowManyPalettesUnlocked()+"/"+gameController.palette.palletes.Length + " unlocked";
            if (gameController.gpgManager.IsLoggedIn())
            {
                if (gameController.palette.GetHowManyPalettesUnlocked () >= 5) {
                    gameController.gpgManager.PostAchievement (gameController.gpgManager.ach_heroes5);
                }
                if (gameController.palette.GetHowManyPalettesUnlocked () >= gameController.palette.GetTotalPalettes ()) {
                    gameController.gpgManager.PostAchievement (gameController.gpgManager.ach_heroesAll);
                }
                gameController.gpgManager.IncrementEvent (gameController.gpgManager.event_sink, (uint)cost);
                
                Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
                
                analyticsParams.Add("name", gameController.palette.palletes[shownPlayer].name);
                analyticsParams.Add("cost", cost);
                
                Analytics.CustomEvent("boughtPalette", analyticsParams);
            }
        }
    }

    public void ShowStartMenu()
    {
        HideInGameMenu();
        menuState = MenuState.START_MENU;

        startMenu.gameObject.SetActive(true);
        ShowHideImage(true);
        SwitchPalette();
        bestScoreStartText.text = "";
        titleImage.localScale = Vector3.zero;
        titleImage2.localScale = Vector3.one;
        startButton.localScale = Vector3.zero;
        shopButton.localScale = Vector3.zero;
        optionsButton.localScale = Vector3.zero;
        gpgButton.localScale = Vector3.zero;
        leaderboardsButton.localScale = Vector3.zero;
        acheivementButton.localScale = Vector3.zero;
        titleImage.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime);
        titleImage2.DOMove(new Vector3(100, 150, 3), tweenInTime).From().SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval);
        titleImage2.GetComponent<Text>().DOColor(gameController.palette.curPallete.miscColor, 1).SetEase(Ease.Flash, 4).SetDelay(tweenDelayInterval);
        startButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*4);
        shopButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenInTime);
        optionsButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*6);
        gpgButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*4);
        leaderboardsButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenInTime);
        acheivementButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*6);
        bestScoreStartText.DOText("Best Score: "+gameController.GetBestScore(), tweenInTime).SetDelay(tweenDelayInterval*4);
        gameController.sfxManager.PlayTweenInSound();
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*4);
        gameController.sfxManager.PlayTweenInSound(tweenInTime);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*6);
    }

    public void HideStartMenu()
    {
        titleImage.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        titleImage2.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        startButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        shopButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        optionsButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        gpgButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        leaderboardsButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        acheivementButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        bestScoreStartText.DOText("", tweenInTime);
    }

    public void ShowPauseMenu()
    {
        ShowHideImage(true);
        menuState = MenuState.PAUSE_MENU;
        pauseMenu.gameObject.SetActive(true);
        SwitchPalette();
        resumeButton.localScale = Vector3.zero;
        menuButtonFromPause.localScale = Vector3.zero;
        muteButtonFromPause.localScale = Vector3.zero;
        resumeButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetUpdate(true);
        menuButtonFromPause.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2).SetUpdate(true);
        muteButtonFromPause.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval).SetUpdate(true);
        if(gameController.sfxManager.isMuted())
        {
            muteButtonFromPause.GetComponentInChildren<Text>().text = "Unmute";
        }
        else
        {
            muteButtonFromPause.GetComponentInChildren<Text>().text = "Mute";
        }
    }

    public void HidePauseMenu()
    {
        resumeButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        menuButtonFromPause.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        muteButtonFromPause.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
    }

    public void ShowInGameMenu()
    {
        inGameMenu.gameObject.SetActive(true);
        SwitchPalette();
    }

    public void HideInGameMenu()
    {
        inGameMenu.gameObject.SetActive(false);
        tutorialText.text = "";
    }

    public void ShowEndMenu(bool showContinue, bool newBest)
    {
        ShowHideImage(true);
        HideInGameMenu();
        Debug.Log("Show end menu.");
        menuState = MenuState.END_MENU;
        endMenu.gameObject.SetActive(true);
        continueButton.gameObject.SetActive(showContinue);
        
        if(gameController.GetCoins() < 100)
            continueButton.GetComponent<Button>().interactable = false;
        else
            continueButton.GetComponent<Button>().interactable = true;

        string scoreLine = "SCORE: "+gameController.GetScore();
        string bestScoreLine = "BEST SCORE: "+gameController.GetBestScore();

        string diamondsLine = "DIAMONDS EARNED: "+gameController.GetCoinsThisRun();

        continueAdButton.gameObject.SetActive(showContinue);
        continueAdButton.GetComponent<Button>().interactable = Monetization.IsReady("rewardedVideo");

        if(adWait != null)
            StopCoroutine(adWait);
        adWait = StartCoroutine(WaitForAdReady());

        SwitchPalette();
        if(newBest)
        {
            newBestText.enabled = true;
            newBestText.color = gameController.palette.curPallete.backgroundColor;
            newBestText.transform.DOPunchScale(Vector3.one*tweenOutTime, 0.5f, 10, 1).SetDelay(tweenDelayInterval*4);
            newBestText.DOColor(gameController.palette.curPallete.hazardColor, 1).SetEase(Ease.Flash, 11).SetDelay(tweenDelayInterval*4);
        }
        else
        {
            newBestText.enabled = false;
        }
        continueButton.localScale = Vector3.zero;
        continueAdButton.localScale = Vector3.zero;
        restartButton.localScale = Vector3.zero;
        continueFrame.localScale = Vector3.zero;
        continueFrameTimer.localScale = Vector3.zero;
        rateButton.localScale = Vector3.zero;
        doubleDiamondsButton.localScale = Vector3.zero;
        endScoreText.text = "";
        endBestScoreText.text = "";
        diamondsEarnedText.text = "";

        endScoreText.DOText(scoreLine, tweenInTime);
        endBestScoreText.DOText(bestScoreLine, tweenInTime).SetDelay(tweenDelayInterval);
        diamondsEarnedText.DOText(diamondsLine, tweenInTime).SetDelay(tweenDelayInterval*2);
        gameController.sfxManager.PlayTweenInSound();
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*2);
        if(showContinue)
        {
            continueFrame.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*3);
            continueAdButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*4);
            continueButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenInTime);
            gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*3);
            gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*4);
            gameController.sfxManager.PlayTweenInSound(tweenInTime);
            StartContinueTimer();
        }
        else
        {
            if(gameController.CheckIfShouldShowRateButton())
            {
                rateButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*3);
                Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
                analyticsParams.Add("clicked", false);
                Analytics.CustomEvent("showRateButton", analyticsParams);
            }
            if (gameController.GetCoinsThisRun() >= 10 && gameController.GetContinuedWithCoins() && Monetization.IsReady("rewardedVideo")) {
                doubleDiamondsButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2);
            }
        }
        restartButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*6);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*6);
    }

    public void HideEndMenu()
    {
        Debug.Log("Hide end menu.");
        if(adWait != null)
            StopCoroutine(adWait);
        adWait = null;
        restartButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        continueAdButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        continueButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        continueFrame.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        rateButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        doubleDiamondsButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        endScoreText.DOText("", tweenOutTime);
        endBestScoreText.DOText("", tweenOutTime).SetDelay(tweenDelayInterval);
        diamondsEarnedText.DOText("", tweenOutTime).SetDelay(tweenDelayInterval);
        newBestText.enabled = false;
        continueTiming = false;
    }

    void StartContinueTimer()
    {
        continueTimer = 0;
        continueTiming = true;
    }

    void EndContinueTimer()
    {
        continueTiming = false;
        continueAdButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        continueButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        continueFrame.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
    }

    public void SetCoinsText(int coins)
    {
        coinsText.text = coins.ToString();
    }

    public void ShowRewardedAd(string _rewardType)
    {
#if UNITY_ADS
		rewardType = _rewardType; 
        if (Monetization.IsReady("rewardedVideo")) {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent ("rewardedVideo") as ShowAdPlacementContent;

            if (ad != null) {
                lastAdShownAt = Time.timeSinceLevelLoad + 120f;
                ad.Show (HandleShowResult);
            }
        }
#endif
    }

    public void ShowAd()
    {
#if UNITY_ADS
        rewardType = null; // an ad between runs rewards nothing
        if (Monetization.IsReady("video")) {
            ShowAdPlacementContent ad = Monetization.GetPlacementContent ("video") as ShowAdPlacementContent;

            if (ad != null) {
                lastAdShownAt = Time.timeSinceLevelLoad + 30f;
                ad.Show (HandleShowResult);
            }
        }
        #endif
    }

    #if UNITY_ADS
    void HandleShowResult (ShowResult result) {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                                
                Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
                
                analyticsParams.Add("reward", rewardType);
                
                Analytics.CustomEvent("finishedAd", analyticsParams);

                if(rewardType == "continue") {
                    menuState = MenuState.GAMEPLAY;
                    gameController.ContinueForFree();
                    HideEndMenu();
                    gameController.Unpause();
                } else if(rewardType == "diamonds") {
                    Debug.Log("Doubled diamonds earned: "+gameController.GetCoinsThisRun());
                    gameController.PlayerGotCoin(gameController.GetCoinsThisRun());
                    diamondsEarnedText.text = "DIAMONDS EARNED: "+gameController.GetCoinsThisRun();
                    diamondsEarnedText.DOColor(gameController.palette.curPallete.miscColor, 1).SetEase(Ease.Flash, 11);
                }
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }
    }
#endif

IEnumerator WaitForAdReady()
{
    Debug.Log("STARTING TO WAIT FOR AD");
    while(!Monetization.IsReady("rewardedVideo"))
    {
            Debug.Log("WAITING FOR AD");

            yield return new WaitForSeconds(tweenOutTime);
    }
    continueAdButton.GetComponent<Button>().interactable = true;
}

    public void SwitchPalette(ColorPallete pal = null)
    {
        if(pal == null)
            pal = gameController.palette.curPallete;
        Image[] imageArray = FindObjectsOfType<Image>();
        foreach(Image img in imageArray)
        {
            img.color = pal.mainColor;
            if(img.name == "DiamondImage")
                img.color = pal.miscColor;
            else if(img.name == "HideImage")
                img.color = pal.backgroundColor;
            else if(img.name == "ContinueTimer")
                img.color = pal.hazardColor;
        }
        Text[] textArray = FindObjectsOfType<Text>();
        foreach(Text txt in textArray)
        {
            txt.color = pal.highlightColor;
            if(txt.name == "TitleText2")
                txt.color = pal.mainColor;
        }
    }

    public void ShowShopMenu()
    {
        ShowHideImage(true);
        HideInGameMenu();
        menuState = MenuState.SHOP_MENU;
        shopMenu.gameObject.SetActive(true);
        shownPlayer = gameController.palette.NameToInt(gameController.palette.curPallete.name);
        string positionLine = (shownPlayer+1)+"/"+gameController.palette.palletes.Length;
        string unlockedLine = gameController.palette.GetHowManyPalettesUnlocked()+"/"+gameController.palette.palletes.Length + " unlocked";
        SwitchPalette();
        shopImage.color = Color.white; //Needs to be set after pallete switch.
        SwitchShopPlayer();
        shopText.text = "";
        shopText.DOText(positionLine, tweenInTime).SetDelay(tweenDelayInterval);
        shopUnlockedText.text = "";
        shopUnlockedText.DOText(unlockedLine, tweenInTime).SetDelay(tweenDelayInterval);
        shopFrame.transform.localScale = Vector3.zero;
        prevButton.localScale = Vector3.zero;
        nextButton.localScale = Vector3.zero;
        shopImage.transform.localScale = Vector3.zero;
        buyButton.transform.localScale = Vector3.zero;
        shopBackButton.localScale = Vector3.zero;
        shopFrame.transform.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime);
        prevButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval);
        nextButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2);
        shopImage.transform.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*3);
        buyButton.transform.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*4);
        shopBackButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenInTime);
        gameController.sfxManager.PlayTweenInSound();
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*2);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*3);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*4);
        gameController.sfxManager.PlayTweenInSound(tweenInTime);
    }

    public void HideShopMenu()
    {
        shopText.DOText("", tweenOutTime).SetDelay(tweenDelayInterval);
        shopUnlockedText.DOText("", tweenOutTime).SetDelay(tweenDelayInterval);
        shopFrame.transform.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        prevButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        nextButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        shopImage.transform.localScale = Vector3.zero;
        buyButton.transform.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*4);
        shopBackButton.transform.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);
        lockImage.GetComponent<Image>().enabled = false;//Its active value is unreliable, so just disable the image in the menu.
    }

    public void ShowOptionsMenu()
    {
        ShowHideImage(true);
        HideInGameMenu();
        menuState = MenuState.OPTIONS_MENU;
        optionsMenu.gameObject.SetActive(true);
        SwitchPalette();
        optionsBackButton.localScale = Vector3.zero;
        optionsMuteButton.localScale = Vector3.zero;
        optionsBackButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime);
        optionsMuteButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval);
        optionsPrivacyButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2);
        gameController.sfxManager.PlayTweenInSound();
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        if(gameController.sfxManager.isMuted())
        {
            optionsMuteButton.GetComponentInChildren<Text>().text = "Unmute";
        }
        else
        {
            optionsMuteButton.GetComponentInChildren<Text>().text = "Mute";
        }
    }

    public void HideOptionsMenu()
    {
        optionsPrivacyButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        optionsBackButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        optionsMuteButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad);//For full screen mute button.
    }

    public void ShowHideImage(bool show)
    {
        if(show)
        {
            hideImage.enabled = true;
            hideImage.raycastTarget = true;
            hideImage.CrossFadeAlpha(1, tweenInTime, true);
        }
        else
        {
            hideImage.CrossFadeAlpha(0, tweenInTime, true);
            Invoke("HideImageRaycastToFalse", tweenInTime);
        }
    }

    void HideImageRaycastToFalse()
    {
        hideImage.raycastTarget = false;
        hideImage.enabled = false;
    }

    public void ClickedGPGButton()
    {
        gameController.sfxManager.PlayClickSound();
        HideStartMenu();
        ShowGPGMenu();
    }
    public void ClickedLeaderboardsButton()
    {
        gameController.sfxManager.PlayClickSound();
        
        if (gameController.gpgManager.IsLoggedIn()) {
            gameController.gpgManager.ShowLeaderboards();
        } else {
            HideStartMenu();
            ShowGPGMenu();
        }
    }
    public void ClickedAcheivementsButton()
    {
        gameController.sfxManager.PlayClickSound();

        if (gameController.gpgManager.IsLoggedIn()) {
            gameController.gpgManager.ShowAchievements();
        } else {
            HideStartMenu();
            ShowGPGMenu();
        }
    }

    public void ShowGPGMenu()
    {
        ShowHideImage(true);
        HideInGameMenu();
        menuState = MenuState.GPG_MENU;
        gpgMenu.gameObject.SetActive(true);
        gpgTitleText.text = "";
        gpgTitleText.DOText("Google Play Games", tweenInTime);
        gpgBackButton.localScale = Vector3.zero;
        gpgLoginOutButton.localScale = Vector3.zero;
        gpgMenuLogo.localScale = Vector3.zero;
        gpgDescText.text = "";

        if(gameController.gpgManager.IsLoggedIn()) {
            gpgDescText.DOText("You are signed in.", tweenInTime).SetDelay(tweenDelayInterval);
            gpgLoginOutButton.GetComponentInChildren<Text>().text = "Sign Out";
        } else {
            gpgDescText.DOText("Sign in to post scores to leaderboards and get achievements!", tweenInTime).SetDelay(tweenDelayInterval);
            gpgLoginOutButton.GetComponentInChildren<Text>().text = "Sign In";
        }
        gpgMenuLogo.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime);
        gpgLoginOutButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval);
        gpgBackButton.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2);

        gameController.sfxManager.PlayTweenInSound();
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*2);
        SwitchPalette();

        gpgStatus = StartCoroutine(CheckGPGStatus());
    }

    IEnumerator CheckGPGStatus()
    {
        while(true) {
            yield return new WaitForSeconds(0.5f);
            if(gameController.gpgManager.IsLoggedIn())
            {
                gpgDescText.text = "You are signed in.";
                gpgLoginOutButton.GetComponentInChildren<Text>().text = "Sign Out";
            }
            else
            {
                gpgDescText.text = "Sign in to post scores to leaderboards and get achievements!";
                gpgLoginOutButton.GetComponentInChildren<Text>().text = "Sign In";
            }
        }
    }

    public void HideGPGMenu()
    {
        StopCoroutine(gpgStatus);
        gpgTitleText.DOText("", tweenOutTime).SetDelay(tweenDelayInterval);
        gpgDescText.DOText("", tweenOutTime);
        gpgMenuLogo.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        gpgLoginOutButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
        gpgBackButton.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
    }

    public void ClickedBackFromGPGMenu()
    {
        gameController.sfxManager.PlayClickSound();
        HideGPGMenu();
        ShowStartMenu();
    }

    public void ClickedLoginOut()
    {
        gameController.sfxManager.PlayClickSound();
        if(gameController.gpgManager.IsLoggedIn())
        {
            gameController.gpgManager.LogOut();
        }
        else
        {
            gameController.gpgManager.LogIn();
        }
        HideGPGMenu();
        ShowStartMenu();
    }

    public void ShowQuitMenu()
    {
        ShowHideImage(true);
        HideInGameMenu();
        menuState = MenuState.QUIT_MENU;
        quitMenu.gameObject.SetActive(true);
        SwitchPalette();
        quitText.text = "";
        quitText.DOText("Are you sure want to quit?",tweenInTime);
        quitNoButton.localScale = Vector3.zero;
        quitYesButton.localScale = Vector3.zero;
        quitNoButton.transform.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval);
        quitYesButton.transform.DOScale(1, tweenInTime).SetEase(Ease.OutElastic, tweenOutTime).SetDelay(tweenDelayInterval*2);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval*2);
        gameController.sfxManager.PlayTweenInSound(tweenDelayInterval);
        gameController.sfxManager.PlayTweenInSound();
    }

    public void HideQuitMenu()
    {
        quitText.DOText("",tweenOutTime);
        quitNoButton.transform.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval);
        quitYesButton.transform.DOScale(0, tweenOutTime).SetEase(Ease.InOutQuad).SetDelay(tweenDelayInterval*2);
    }

    public void ClickedQuitYesButton()
    {
        gameController.sfxManager.PlayClickSound();
        Application.Quit();
    }

    public void ClickedQuitNoButton()
    {
        gameController.sfxManager.PlayClickSound();
        HideQuitMenu();
        ShowStartMenu();
    }

    public void ClickedRateButton()
    {
        gameController.sfxManager.PlayClickSound();
        PlayerPrefs.SetInt("HasRated", 1);
        PlayerPrefs.Save();
        Dictionary<string, object> analyticsParams = new Dictionary<string, object>();
        analyticsParams.Add("clicked", true);
        Analytics.CustomEvent("showRateButton", analyticsParams);
        Application.OpenURL("market://details?id=com.QuameLix.blastabout");
    }

    public void ClickedDiamondAdButton()
    {
        gameController.sfxManager.PlayClickSound();
        doubleDiamondsButton.localScale = Vector3.zero;
        ShowRewardedAd("diamonds");
    }

    public void ShowTutorialText()
    {
        tutorialText.enabled = true;
        tutorialText.text = "";
        tutorialText.DOText("TAP TO BLAST OFF\nSWIPE TO BLAST MID-AIR", tweenInTime);
    }

    IEnumerator DoTutorial()
    {
        while (true)
        {
            tutorialText.DOText("TAP TO BLAST OFF", tweenInTime);
            yield return new WaitForSeconds(2);
            tutorialText.DOText(">>>>>>>>>>>>>>>>", tweenOutTime);
            yield return new WaitForSeconds(tweenOutTime);
            tutorialText.DOText("SWIPE TO BLAST MID-AIR", tweenInTime);
            yield return new WaitForSeconds(2);
            tutorialText.DOText(">>>>>>>>>>>>>>>>", tweenOutTime);
            yield return new WaitForSeconds(tweenOutTime);
        }
    }

    public void HideTutorialText()
    {
        tutorialText.DOText("", tweenOutTime);
        Debug.Log("Hide TUTORIAL TEXT");
    }

    public float GetTimeSinceLastAdShown()
    {
        return Time.timeSinceLevelLoad - lastAdShownAt;
    }
}
