using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControllerGameOver : CanvasController
{
    [SerializeField] private CanvasControllerMissionsList missionsListCanvas;
    [SerializeField] private LeaderboardManager leaderboardManager;
    [SerializeField] private TMP_Text gameOverScoreText;
    [SerializeField] private TMP_Text gameOverTimeText;
    [SerializeField] private TMP_Text gameOverDistanceText;
    [SerializeField] private GameObject newHighScoreGo;
    [SerializeField] private GameObject newMaxDistanceGo;

    //GameOver Leaderboard Preview
    [SerializeField] private TMP_Text[] leaderboardPreviewTextPlaces;
    [SerializeField] private TMP_InputField[] leaderboardPreviewInputFieldNames;
    [SerializeField] private Image[] leaderboardPreviewInputFieldClickableImages;
    [SerializeField] private GameObject[] leaderboardPreviewInputFieldPlaceholders;
    [SerializeField] private TMP_Text[] leaderboardPreviewTextScores;
    [SerializeField] private Image[] leaderboardPreviewBackgrounds;
    [SerializeField] private Color leaderboardPreviewBackgroundNormalColor;
    [SerializeField] private Color leaderboardPreviewBackgroundHighlightedColor;

    public override void EnableCanvas(bool doAnimate = true)
    {
        newHighScoreGo.SetActive(false);
        newMaxDistanceGo.SetActive(false);

        // The two badges are hidden before the base enable so a previous run's high-score flags
        // never show; NewHighScore and NewMaxDistance switch them back on afterwards.
        base.EnableCanvas(doAnimate);

        gameOverScoreText.text = gameManager.GetScore().ToString();
        gameOverDistanceText.text = gameManager.GetDistance().ToString();
        System.TimeSpan t = System.TimeSpan.FromSeconds(gameManager.GetRunTime());
        // Minutes are printed as total minutes, so 3725 seconds (1h 2m 5s) shows as "62:05" rather
        // than wrapping back to "02:05".
        string timeTaken = string.Format("{0:D2}:{1:D2}", (t.Hours * 60) + t.Minutes, t.Seconds);
        gameOverTimeText.text = timeTaken;
    }

    /// <summary>
    /// Shows three rows around runnerPlace: the top three when first, the last three when last,
    /// else one row above and one below. With 10 entries and runnerPlace 9, rows 7..9 are shown.
    /// </summary>
    public void PopulateLeaderBoardPreview(int runnerPlace)
    {
        //leaderboardPreview refers to position 0,1,2 in this canvas, its getting x,y,z from 0-9
        //only go and Get [0,1,2], but place it as [0,1,2]

        int j;
        int startingPosition;
        int endingPosition;
        int leaderboardEntryMax = leaderboardManager.GetLeaderboardEntryCount();

        //Set starting and ending positions, for leaderboard preview
        //Handle case where player is placed at top of leaderboard
        if (runnerPlace == 0)
        {
            startingPosition = 0;
            endingPosition = 2;
        }
        //Handle case when player is placed at the bottom
        else if (runnerPlace == leaderboardEntryMax - 1)
        {
            // Clamped at zero so a leaderboard with fewer than three entries does not start at a
            // negative index.
            startingPosition = leaderboardEntryMax - 3 > 0 ? leaderboardEntryMax - 3 : 0; //Check if it is 3rd from last is above 0, if so, start wtih that, thn next lowest below
            endingPosition = leaderboardEntryMax - 1;
        }
        //Generic case when player is placed anywhere in leaderboard
        else
        {
            startingPosition = runnerPlace - 1;
            endingPosition = runnerPlace + 1;
        }

        //Do the actual Populating, with stuff based upon if they are runner or not
        j = 0;
        for (int i = startingPosition; i <= endingPosition; i++)
        {
            // Skips negative indices, though the start is already clamped in every branch.
            if (i >= 0)
            {
                LeaderboardEntry tempLeaderboardEntry = leaderboardManager.GetLeaderboardEntry(i);
                //Certain cases where player is placed at top/bottom of the leaderboard, player is adjusted, with only 2 entries above/below them
                //However, if the leaderboard is not big enough to display 3 entries, blanks will be shown

                //Turned this to a -1 rather than null like old, because it looks better when sorting
                if (tempLeaderboardEntry.LeaderScore == -1)
                {
                    leaderboardPreviewInputFieldNames[j].text = "";
                    leaderboardPreviewTextScores[j].text = "";
                    leaderboardPreviewBackgrounds[j].color = leaderboardPreviewBackgroundNormalColor;
                    leaderboardPreviewInputFieldClickableImages[j].enabled = false;
                    leaderboardPreviewInputFieldPlaceholders[j].SetActive(false);
                }
                else
                {
                    // Places are shown one-based, so index 0 displays as "1".
                    leaderboardPreviewTextPlaces[j].text = (i + 1).ToString();
                    leaderboardPreviewInputFieldNames[j].text = tempLeaderboardEntry.LeaderName;
                    leaderboardPreviewTextScores[j].text = tempLeaderboardEntry.LeaderScore.ToString();
                    //Handle case when user is placed on leaderboard, specific formatting
                    if (runnerPlace == i)
                    {
                        leaderboardPreviewBackgrounds[j].color = leaderboardPreviewBackgroundHighlightedColor;
                        leaderboardPreviewInputFieldPlaceholders[j].SetActive(true);
                        leaderboardPreviewInputFieldClickableImages[j].enabled = true;
                    }
                    //Handle generic case for all other entries, not current user
                    else
                    {
                        leaderboardPreviewBackgrounds[j].color = leaderboardPreviewBackgroundNormalColor;
                        leaderboardPreviewInputFieldPlaceholders[j].SetActive(false);
                        leaderboardPreviewInputFieldClickableImages[j].enabled = false;
                    }
                }
                // j advances for blank places too, so each of the three rows is set; blanks sort
                // last, so filled rows stay packed from the top.
                j++;
                
                
            }
        }
    }

    public void NewHighScore()
    {
        newHighScoreGo.SetActive(true);
    }

    public void NewMaxDistance()
    {
        newMaxDistanceGo.SetActive(true);
    }

    //Buttons
    public void ReloadButton()
    {
        // Each button acts only in the GAME_OVER state, which ignores stray taps while the screen
        // animates or another state has taken over.
        if (GameManager.GameState == GameStates.GAME_OVER)
        {
            uIManager.SetCanvasActive(CanvasTypes.GAME_OVER, false);
            uIManager.SetCanvasActive(CanvasTypes.GAME, true);
            gameManager.RestartGame();
        }
    }

    public void HomeButton()
    {
        if (GameManager.GameState == GameStates.GAME_OVER)
        {
            uIManager.SetCanvasActive(CanvasTypes.GAME_OVER, false);
            gameManager.Home();
        }
    }

    public void MissionsButton()
    {
        if (GameManager.GameState == GameStates.GAME_OVER)
        {
            missionsListCanvas.ButtonPushForMissionList();
        }
    }

    public void LeaderboardButton()
    {
        if (GameManager.GameState == GameStates.GAME_OVER)
        {
            uIManager.SetCanvasActive(CanvasTypes.LEADERBOARD, true);
        }
    }


    //Leaderboard Stuff
    //Input field updated, value changed
    public void NameInputFieldUpdated(string inName)
    {
        //Local save
        leaderboardManager.HighScoreNameLastUsed = inName;

        //Update LeaderboardEntry name in manager
        leaderboardManager.UpdateName(inName);
    }
}
