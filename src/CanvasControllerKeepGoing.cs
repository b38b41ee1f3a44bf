/*
 * Offers a continue after a failed run. OpenKeepGoingIfElibigle decides whether a rewarded ad, a
 * token payment or both can be offered, and if so shows the canvas, enters KEEP_GOING and starts a
 * countdown that HandleKeepGoingTimer must drain each frame. The X button or the timer ends the
 * game, while the ad and token buttons lead to KeepGoingRestart.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerKeepGoing : CanvasController
{
    [SerializeField] private UnityAdsManager unityAdsManager;
    [SerializeField] private Image keepGoingTimerImage;
    [SerializeField] private float keepGoingAutoCloseTime = 5f;
    [SerializeField] private TMP_Text tokenCostText;
    [SerializeField] private GameObject videoButtonGo;
    [SerializeField] private GameObject tokenButtonGo;
    [SerializeField] private TMP_Text ScoreText;

    private float keepGoingTimeRemaining;
    public float minimumTimeBetweenAds = 30f;
    private int tokenCost;
    private AudioManager audioManager;
    private UnityAnalyticsManager unityAnalyticsManager;
    private float lastAdShownTime;

    private ObscuredInt numAdsShownThisRun;
    private ObscuredInt numTokenContinuesThisRun;

    protected override void Start()
    {
        base.Start();
        unityAnalyticsManager = UnityAnalyticsManager.Instance;
        audioManager = AudioManager.Instance;
        // Starting the stamp one gap in the past makes an ad eligible on the first check, since
        // Time.time > -30 + 30 holds as soon as Time.time is above 0.
        lastAdShownTime = -minimumTimeBetweenAds;
        ResetForNewGame();
    }

    //Special Case - 'Reset For New Game', doesn't call base
    public void ResetForNewGame()
    {
        numAdsShownThisRun = 0;
        numTokenContinuesThisRun = 0;

        tokenCost = 1;
        tokenCostText.text = tokenCost.ToString();
    }

    
    public void HandleKeepGoingTimer(float deltaTime)
    {
        keepGoingTimeRemaining -= deltaTime;
        CalculateAndUpdateUiKeepGoingProgressValue();

        // Reaching zero or below has the same outcome as the X button: the offer closes and the
        // game ends.
        if (keepGoingTimeRemaining <= 0)
        {
            uIManager.SetCanvasActive(CanvasTypes.KEEP_GOING, false);
            gameManager.GameOver();
        }
    }

    private void CalculateAndUpdateUiKeepGoingProgressValue()
    {
        // The fill drops from 1 at opening towards 0; for example, 2 of 5 seconds left gives 0.4.
        float keepGoingTimerRatio = keepGoingTimeRemaining / keepGoingAutoCloseTime;
        keepGoingTimerImage.fillAmount = keepGoingTimerRatio;
    }

    //Our keepGoing Opener/Enabler Function
    public bool OpenKeepGoingIfElibigle()
    {
        //Closed if Game is INDEED OVER - 3 tries in a row
        if (gameManager.GetNumRestarts() >= 3)
        {
            // Three or more restarts in this run rule out any offer, whatever ads or tokens are
            // available.
            return false;
        }

        // An ad is offered at most once per run, and only when the gap since the last ad has
        // passed and an ad is ready.
        bool adsEligible = false;
        bool tokenEligible = false;

        //Find if Ads are Eligible
        if (Time.time > lastAdShownTime + minimumTimeBetweenAds && unityAdsManager.IsRewardAdReady() && numAdsShownThisRun == 0)
        {
            adsEligible = true;
        }
        else
        {
            adsEligible = false;
        }

        //Find if Tokens are Eligible
        //Tokens appear at 0 restarts, restart 1 = token count : 1, restart 2 ++ = token count : 2
        if (gameManager.GetNumRestarts() >= 2)
        {
            // With 2 restarts and only 1 token, the token button stays hidden; if neither option
            // qualifies, the method returns false without showing anything.
            tokenCost = 2;
        }
        else
        {
            tokenCost = 1;
        }

        if (gameManager.GetTokens() >= tokenCost)
        {
            tokenEligible = true;
            tokenCostText.text = tokenCost.ToString();
        }
        else
        {
            tokenEligible = false;
        }


        //Open canvas after all eligability checks
        if (adsEligible || tokenEligible)
        {
            ScoreText.text = "Score: " + gameManager.GetScore();
            videoButtonGo.SetActive(adsEligible);
            tokenButtonGo.SetActive(tokenEligible);
            uIManager.SetCanvasActive(CanvasTypes.KEEP_GOING, true);
            gameManager.SetGameState(GameStates.KEEP_GOING);
            // The countdown restarts here, so each opening gets the full keepGoingAutoCloseTime.
            keepGoingTimeRemaining = keepGoingAutoCloseTime;
            return true;
        }
        else
        {
            return false;
        }
    }

    //Buttons
    public void XButton()
    {
        if (GameManager.GameState == GameStates.KEEP_GOING)
        {
            uIManager.SetCanvasActive(CanvasTypes.KEEP_GOING, false);
            gameManager.GameOver();
        }
    }

    public void ButtonRewardAds()
    {
        if (GameManager.GameState == GameStates.KEEP_GOING)
        {
            uIManager.SetCanvasActive(CanvasTypes.KEEP_GOING, false);
            gameManager.SetGameState(GameStates.WATCHING_AD);

            audioManager.PauseOrResumeAllSounds(true);
            lastAdShownTime = Time.time;
            // The stamp and counter are set before the ad is tried, so a failed ad still uses up
            // this run's single ad offer.
            numAdsShownThisRun++;

            if (unityAdsManager.IsRewardAdReady())
            {
                if (unityAdsManager.ShowRewardedAd())
                {
                    unityAnalyticsManager.SendRewardedAdStartedPacket("Keep Going Restart");
                }
                else
                {
                    // If the ad cannot be shown, the player continues without it rather than
                    // staying in WATCHING_AD.
                    gameManager.KeepGoingRestart();
                } 
            }
            else
            {
                gameManager.KeepGoingRestart();
            }
        }
    }

    public void ButtonToken()
    {
        if (GameManager.GameState == GameStates.KEEP_GOING)
        {
            uIManager.SetCanvasActive(CanvasTypes.KEEP_GOING, false);


            numTokenContinuesThisRun++;
            // tokenCost still holds the value chosen when the offer opened.
            gameManager.RemoveTokens(tokenCost, false);
            gameManager.KeepGoingRestart();
        }
    }
}
