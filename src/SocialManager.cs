using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

// Class handles details of in game Social Functionality
public class SocialManager : MonoBehaviour
{
    public bool IsLoggedIn { get; private set; }

    private static string ANDROID_HIGH_SCORE_LEADERBOARD_ID = "YOUR_ANDROID_HIGH_SCORE_LEADERBOARD_ID";
    private static string ANDROID_MAX_DISTANCE_LEADERBOARD_ID = "YOUR_ANDROID_MAX_DISTANCE_LEADERBOARD_ID";

    private static string IOS_HIGH_SCORE_LEADERBOARD_ID = "YOUR_IOS_HIGH_SCORE_LEADERBOARD_ID";
    private static string IOS_MAX_DISTANCE_LEADERBOARD_ID = "YOUR_IOS_MAX_DISTANCE_LEADERBOARD_ID";

    [SerializeField]
    private CanvasControllerUserMessage canvasControllerUserMessage;

    private UIManager uiManager;
    private PersistenceManager persistenceManager;
    private bool isInitialLogIn;


    void Start()
    {
        uiManager = UIManager.Instance;
        persistenceManager = PersistenceManager.Instance;

        IsLoggedIn = false;

        if (persistenceManager.LoadSocialAutoLogIn())
        {
            isInitialLogIn = false;
            LoginUser();
        }
        else
        {
            isInitialLogIn = true;
        }

    }


    public void LoginUser()
    {
        if (IsLoggedIn) return;

        #region Platform Specific Code

#if UNITY_ANDROID
        GooglePlayGames.PlayGamesPlatform.Activate();
        Social.localUser.Authenticate(ProcessAuthenticationCallBack);
#endif
        #endregion
    }

    private void ProcessAuthenticationCallBack(bool success)
    {
        if (success)
        {
            IsLoggedIn = true;
            if (isInitialLogIn)
            {
                InitialLogInSetupAndLeaderboardDisplay();
            }
        }
        else
        {
            IsLoggedIn = false;
        }
    }

    private void InitialLogInSetupAndLeaderboardDisplay()
    {
        persistenceManager.SaveSocialAutoLogIn(true);
        persistenceManager.CommitPrefs();

        if (persistenceManager.LoadMaxDistance() > 0)
            AddDistanceToLeaderBoard(persistenceManager.LoadMaxDistance());

        if (persistenceManager.LoadHighScore() > 0)
            AddScoreToLeaderBoard(persistenceManager.LoadHighScore());
        else
            ShowLeaderBoard();
    }

    public void ShowLeaderBoard()
    {
        Social.ShowLeaderboardUI();
    }

    private void ProcessReportScoreCallBack(bool success)
    {
        if (isInitialLogIn)
        {
            ShowLeaderBoard();
            isInitialLogIn = false;
        }
    }

    private void ProcessReportDistanceCallBack(bool success)
    {
        //Do nothing once there is response
    }

    public void AddScoreToLeaderBoard(long my_score)
    {
        if (Social.localUser.authenticated)
        {
            #region Platform Specific Code

#if UNITY_ANDROID
            Social.ReportScore(my_score, ANDROID_HIGH_SCORE_LEADERBOARD_ID, ProcessReportScoreCallBack);
#else
            Social.ReportScore(my_score, IOS_HIGH_SCORE_LEADERBOARD_ID, ProcessReportScoreCallBack);
#endif
            #endregion
        }
    }

    public void AddDistanceToLeaderBoard(long my_distance)
    {
        if (Social.localUser.authenticated)
        {
            #region Platform Specific Code

#if UNITY_ANDROID
            Social.ReportScore(my_distance, ANDROID_MAX_DISTANCE_LEADERBOARD_ID, ProcessReportDistanceCallBack);
#else
            Social.ReportScore(my_distance, IOS_MAX_DISTANCE_LEADERBOARD_ID, ProcessReportDistanceCallBack);
#endif
            #endregion
        }
    }

    public void LogOut()
    {
        #region Platform Specific Code

#if UNITY_ANDROID
        ((PlayGamesPlatform)(Social.Active)).SignOut();
        IsLoggedIn = false;
#endif

        #endregion

        persistenceManager.SaveSocialAutoLogIn(false);
        persistenceManager.CommitPrefs();
        // The next sign-in saves auto-login again and shows the leaderboard.
        isInitialLogIn = true;
    }

    public void CheckLoginStatusOnLeaderboardCanvasClose()
    {
        if(IsLoggedIn && !Social.localUser.authenticated)
        {
            IsLoggedIn = false;
            isInitialLogIn = true;

            persistenceManager.SaveSocialAutoLogIn(false);
            persistenceManager.CommitPrefs();
        }
    }
}
