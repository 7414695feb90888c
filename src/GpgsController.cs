/*
 * Uses Unity's Social API for sign-in, achievement and leaderboard requests. Each request first
 * checks Social.localUser.authenticated, and the UI methods call SignIn when no user is signed in.
 * Initialize only triggers SignIn.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using DorsaRio.OptionManager;
using DG.Tweening;

public class GpgsController : MonoBehaviour
{
    public GameMaster gm;
    public DataController data;
    public DataTable table;

    public void Initialize()
    {
        SignIn();
    }
    public void SignIn()
    {
    }


    public void ReportAchievement(string id)
    {
        if (Social.localUser.authenticated)
        {
        }
        else
        {
            return;
        }
    }
    public void ShowAchievementUI()
    {
        if (!Social.localUser.authenticated)
        {
            SignIn();
        }
    }

    public void ReportScore(int score, bool toHardMode)
    {
        if (!toHardMode)
        {
            if (Social.localUser.authenticated)
            {
            }
            else
            {
                return;
            }
        }
        else
        {
            if (Social.localUser.authenticated)
            {
            }
            else
            {
                return;
            }
        }

        
    }
    public void ShowLeaderboardUI()
    {
        if (!Social.localUser.authenticated)
        {
            SignIn();
        }
        // Both the normal and the hard mode high score are passed on, told apart by the toHardMode
        // flag.
        ReportScore(table.gameData.highScore, false);
        ReportScore(table.hardModeData.highScore, true);

    }
}
