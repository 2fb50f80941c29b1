using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class RankingController : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }

    /// <summary>
    /// Play Games is set up and activated on every call, before sign-in is checked.
    /// </summary>
    public void Ranking()
    {
        // Creates a new PlayGamesClientConfiguration using the builder pattern.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // Create a new PlayGamesPlatform configured by PlayGamesClientConfiguration
        PlayGamesPlatform.InitializeInstance(config);
        // Enables debug logging.
        PlayGamesPlatform.DebugLogEnabled = true;
        // Uses PlayGamesPlatform created and configured by PlayGamesClientConfiguration.
        PlayGamesPlatform.Activate();

        MainController.insteOK = false;
        if (Social.localUser.authenticated)
        {
            ShowBoard();
        }
        else
        {
            // On a failed sign-in nothing is shown beyond the log line.
            Social.localUser.Authenticate(success =>
            {
                Debug.Log("Auth Success: " + success);
                if (success)
                {
                    ShowBoard();
                }
            });
        }
    }

    private void ShowBoard()
    {
        MainController.insteOK = false;
        Social.ShowLeaderboardUI();
        // Needs a GAManager on the main camera; without one this line throws after the board
        // opens.
        Camera.main.GetComponent<GAManager>().GaRankingViewLog();
    }
}
