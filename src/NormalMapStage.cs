/// <summary>
/// 鞈 퍪 첔쟞얙
/// </summary>
public class NormalMapStage : Stage
{
    /// <summary>
    /// Holds the level's goal, turn limit, star thresholds and preset tiles.
    /// </summary>
    public Conditions conditions;            // 챬썾탺 써좧챚

    public NormalMapStage(Conditions conditions)
    {
        this.conditions = conditions;
    }
}
