/// <summary>
/// The maps and their stages, written as MakeStage writes them.
/// </summary>
public class MapList
{
    /// <summary>
    /// Each new MapList builds this array afresh. MapStageController finds its map by mapId and
    /// takes the stage count from stages.Length, which is seven here, and its node i stands for the
    /// stage under the comment Stage i+1. Stage1 has an empty square list. Stage5 has two entries
    /// on the cell (2, 2) and two on (4, 4), in each case an EXCHANGE entry plus a NORMAL_NUMBER or
    /// STONE entry.
    /// </summary>
    public Map[] maps = new Map[]
    {
        new Map
        {
            // This id matches the default of MapStageController.mapId, so this is the map shown
            // unless another id is set.
            mapId = "Normal",
            stages = new Stage[]
            {
//Stage1
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.DELETE_COUNT, 3,15, new int[] { 30,60,90 },
    new DefaultSquare[] {
})),
//Stage2
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.DELETE_COUNT, 3,20, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(2, 2, DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE),
        new DefaultSquare(1, 3, DefaultSquare.SQUARE_TYPE.RANDOM_CHANGE),
})),
//Stage3
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.LEVEL, 2,30, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(0, 2, DefaultSquare.SQUARE_TYPE.MOVE,0),
        new DefaultSquare(4, 2, DefaultSquare.SQUARE_TYPE.MOVE,1),
        new DefaultSquare(2, 4, DefaultSquare.SQUARE_TYPE.MOVE,2),
        new DefaultSquare(2, 0, DefaultSquare.SQUARE_TYPE.MOVE,3),
})),
//Stage4
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.MAKE_NUMBER, 6,20, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(1, 4, DefaultSquare.SQUARE_TYPE.FALL),
        new DefaultSquare(3, 3, DefaultSquare.SQUARE_TYPE.FALL),
})),
//Stage5
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.TARGET, 2,20, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(0, 0, DefaultSquare.SQUARE_TYPE.NORMAL_NUMBER,3,true),
        new DefaultSquare(4, 0, DefaultSquare.SQUARE_TYPE.NORMAL_NUMBER,3,true),
        new DefaultSquare(2, 2, DefaultSquare.SQUARE_TYPE.EXCHANGE),
        new DefaultSquare(2, 2, DefaultSquare.SQUARE_TYPE.NORMAL_NUMBER,1),
        new DefaultSquare(4, 4, DefaultSquare.SQUARE_TYPE.EXCHANGE),
        new DefaultSquare(4, 4, DefaultSquare.SQUARE_TYPE.STONE,9),
})),
//Stage6
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.STONE_BREAK, 1,20, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(2, 2, DefaultSquare.SQUARE_TYPE.STONE,3,true),
        new DefaultSquare(4, 4, DefaultSquare.SQUARE_TYPE.DYNAMITE,3),
        new DefaultSquare(3, 3, DefaultSquare.SQUARE_TYPE.NORMAL_NUMBER,4),
        new DefaultSquare(4, 3, DefaultSquare.SQUARE_TYPE.STONE,5),
})),
//Stage7
new NormalMapStage(new Conditions(Conditions.CLEAR_TYPE.DELETE_COUNT, 3,20, new int[] { 30,60,90 },
    new DefaultSquare[] {
        new DefaultSquare(2, 2, DefaultSquare.SQUARE_TYPE.NOT_BREAK_STONE),
})),
            }
        }
    };
}
