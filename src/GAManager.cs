/*
 * Sends gameplay, sharing and purchase events to Firebase Analytics and passes stage plays on to a
 * FaceBookController on the same GameObject. Start reports the active scene as the current screen
 * and caches that controller, so GaPlayStageLog needs Start to have run first. The other methods
 * build parameter arrays from static game state, PlayerPrefs values or their arguments, then log a
 * single event.
 */
using UnityEngine;
using Firebase.Analytics;
using UnityEngine.SceneManagement;

public class GAManager : MonoBehaviour
{
    FaceBookController fbc;

    void Start()
    {
        FirebaseAnalytics.SetCurrentScreen(SceneManager.GetActiveScene().name, SceneManager.GetActiveScene().name);
        fbc = GetComponent<FaceBookController>();
    }

    public void GaPlayStageLog(bool clear)
    {
        Parameter[] parameters = {
            new Parameter(FirebaseAnalytics.ParameterContentType, "Stage "+(MapStageController.selectedStageNo+1).ToString("0000")),
            new Parameter(FirebaseAnalytics.ParameterItemId, clear.ToString())
        };

        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSelectContent, parameters);
        // Facebook receives the same one-based stage number.
        fbc.FBPlayEvent(MapStageController.selectedStageNo+1);
    }

    public void GaPlayLog(int point, int level, float time)
    {
        Parameter[] parameters = {
            new Parameter(FirebaseAnalytics.ParameterCharacter, GameMaster.mode.ToString()),
            new Parameter(FirebaseAnalytics.ParameterLevel, level),
            new Parameter(FirebaseAnalytics.ParameterScore, point)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventPostScore, parameters);
    }

    public void GaHighScoreLog(int level)
    {
        Parameter[] parameters = {
            new Parameter("Mode", GameMaster.mode),
            new Parameter("Level", level),
            new Parameter("Play_Count", PlayerPrefs.GetInt(Const.prefPlayCount, 0)),
            new Parameter(FirebaseAnalytics.ParameterScore, PlayerPrefs.GetInt(Const.prefHighScore + GameMaster.mode + "_" + GameMaster.colCount, 0)),
        };
        FirebaseAnalytics.LogEvent("HighScore", parameters);
    }

    public void GaRankingViewLog()
    {
        // Logged with no parameters.
        FirebaseAnalytics.LogEvent("RankignVew");
    }

    public void GaShareLog()
    {
        Parameter[] parameters = {
            new Parameter(FirebaseAnalytics.ParameterContentType, Application.systemLanguage.ToString())
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventShare, parameters);
    }

    public void GaJalratecPageLog()
    {
        Parameter[] parameters = {
            new Parameter("Langage", Application.systemLanguage.ToString()),
            new Parameter("Play_Count", PlayerPrefs.GetInt(Const.prefPlayCount, 0)),
        };
        FirebaseAnalytics.LogEvent("Jalratec_Page", parameters);
    }
    
    public void GaPurchaseItem(Item item){
        Parameter[] parameters = {
            new Parameter(FirebaseAnalytics.ParameterItemId, item.id),
            new Parameter(FirebaseAnalytics.ParameterValue, item.price)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, parameters);
    }
    public void GaPurchaseNoads()
    {
        Parameter[] parameters = {
            new Parameter(FirebaseAnalytics.ParameterItemId,"NoAds"),
            new Parameter(FirebaseAnalytics.ParameterValue,420)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEcommercePurchase, parameters);
    }
}
