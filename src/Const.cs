/// <summary>
/// Holds compile-time string constants in two groups: pref key names, and leaderboard ids kept
/// separately for Android and iOS, with one endless and one speed id for each of 4, 5 and 7.
/// Because they are const, each value is copied into the code that uses it, so an edit takes effect
/// only after that code is rebuilt.
/// </summary>
public class Const
{
    public const string prefMapStageClear = "MapStageClear";

    public const string prefBgmVolume = "BgmVolume";
    public const string prefMode = "Mode";
    public const string prefColCount = "ColCount";

    public const string prefHighScore = "HighScore";
    public const string prefHighLevel = "HighLevel";

    public const string prefTutorial = "Tutorial";
    public const string prefPlayCount = "PlayCount";

    /// <summary>
    /// The value differs from the field name: renaming the field leaves the string unchanged, while
    /// editing the string changes the key itself.
    /// </summary>
    public const string prefTotalPlayTime = "PlayTime";

    public const string prefSave = "Save";

    public const string prefGimmickTutorial = "GimmickTutorial";

    public const string prefNumberDesign = "NumberDesign";
    
    public const string prefCoinCount = "CoinCount";

    public const string prefInventory = "Inventory";

    public const string prefNoAds = "NoAds";


    /// <summary>
    /// Each platform has its own set of six ids; the Android ones here are upper-case tokens, and
    /// the iOS ones below are lower-case names.
    /// </summary>
    public const string androidEndless4LeaderBoardId = "ANDROID_ENDLESS4_LEADERBOARD_ID";
    public const string androidSpeed4LeaderBoardId = "ANDROID_SPEED4_LEADERBOARD_ID";

    public const string androidEndless5LeaderBoardId = "ANDROID_ENDLESS5_LEADERBOARD_ID";
    public const string androidSpeed5LeaderBoardId = "ANDROID_SPEED5_LEADERBOARD_ID";

    public const string androidEndless7LeaderBoardId = "ANDROID_ENDLESS7_LEADERBOARD_ID";
    public const string androidSpeed7LeaderBoardId = "ANDROID_SPEED7_LEADERBOARD_ID";


    public const string iosEndless4LeaderBoardId = "addition_endless4";
    public const string iosSpeed4LeaderBoardId = "addition_speed4";

    public const string iosEndless5LeaderBoardId = "addition_endless5";
    public const string iosSpeed5LeaderBoardId = "addition_speed5";

    public const string iosEndless7LeaderBoardId = "addition_endless7";
    public const string iosSpeed7LeaderBoardId = "addition_speed7";
}
