/// <summary>
/// Holds a target value and ROW×COL tile ids; out-of-range indices read index 0.
/// </summary>
public class LevelData
{
    public int TargetCore;
    public int[] TiledDatas = new int[TiledMap.ROW * TiledMap.COL];

    public int GetTiledData(int idx)
    {
        if (idx < 0 || idx >= TiledDatas.Length)
        {
            idx = 0;
        }

        return TiledDatas[idx];
    }
}
