/// <summary>
/// One map of mission stages.
/// </summary>
public class Map
{
    public string mapId;
    public Stage[] stages;
}
