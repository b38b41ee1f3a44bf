using TMPro;
using UnityEngine;

public class CanvasControllerLeaderboard : CanvasController
{
    [SerializeField] private GameObject socialNetworkAndroidGo;
    [SerializeField] private GameObject socialNetworkAllElseGo;
    [SerializeField] private TMP_Text[] textPlaces;
    [SerializeField] private TMP_InputField[] textNames;
    [SerializeField] private TMP_Text[] textScores;
    [SerializeField] private LeaderboardManager leaderboardManager;
    [SerializeField] private SocialManager socialManager;

    //Special case, DOES call base, but then needs stuff done in between
    public override void EnableCanvas(bool doAnimate = true)
    {
        //Update Score values BEFORE calling base Enable, otherwise values stay at 0 until animation finishes
        PopulateLeaderBoard();
        EnableCorrectSocialNetworkObject();
        base.EnableCanvas(doAnimate);
    }

    private void PopulateLeaderBoard()
    {
        for (int i = 0; i < LeaderboardManager.NumPlaces; i++)
        {
            LeaderboardEntry tempLeaderboardEntry = leaderboardManager.GetLeaderboardEntry(i);

            if (tempLeaderboardEntry.LeaderScore == -1)
            {
                break;
            }

            textPlaces[i].text = (i + 1).ToString();
            textNames[i].text = tempLeaderboardEntry.LeaderName;
            textScores[i].text = tempLeaderboardEntry.LeaderScore.ToString();
        }
    }


    public void ButtonOnlineLeaderboard()
    {
        if (socialManager.IsLoggedIn)
        {
            socialManager.ShowLeaderBoard();
        }
        else
        {
            socialManager.LoginUser();
        }
    }

    private void EnableCorrectSocialNetworkObject()
    {
#if UNITY_ANDROID
        socialNetworkAndroidGo.SetActive(true);
        socialNetworkAllElseGo.SetActive(false);
#else
        socialNetworkAndroidGo.SetActive(false);
        socialNetworkAllElseGo.SetActive(true);
#endif
    }

    public void XButton()
    {
        if (GameManager.GameState == GameStates.LEADERBOARD)
        {
            socialManager.CheckLoginStatusOnLeaderboardCanvasClose();
            uIManager.SetCanvasActive(CanvasTypes.LEADERBOARD, false);
        }
    }
}
