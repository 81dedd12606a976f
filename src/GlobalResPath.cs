/*
 * Holds resource paths and the list of level data tables. ResourcePool uses the same path string
 * to Pop and Push an object, so an object returns to the pool it came from. These fields are
 * static and not readonly, so changing one at runtime affects every later lookup.
 */
using UnityEngine;

public class GlobalResPath
{
    public static string TiledMapPath = "prefabs/map/TiledMap";
    public static string TiledPath = "prefabs/map/NormalTiled";
    public static string BaseBlockPath = "prefabs/map/BaseBlock";
    public static string AreaBlockPath = "prefabs/map/AreaBlock";

    public static string IconsPath = "scriptable/icons";

    public static string AudiosPath = "scriptable/audios";

    public static string BlockDestroyPath = "prefabs/effect/BaseBlockDestroy";//消除浪花
    /// <summary>
    /// EffectArea pops this visual and pushes it back under the same key.
    /// </summary>
    public static string AreaBlockDestroyPath = "prefabs/effect/AreaBlockDestroy";//消除底座

    public static string RedPacketPath = "prefabs/effect/RedPacket";//红包预制
    /// <summary>
    /// FSGameEnd pops one of these for each destroyed tile, and each one's fly callback pushes it
    /// back.
    /// </summary>
    public static string FlyCorePath = "prefabs/effect/FlyCore";//core
    public static string FlyCoinPath = "prefabs/effect/FlyCoin";//金币

    public static int[] LevelColors = { 20, 20 };
    /// <summary>
    /// 40 entries in array order: LevelData_101 through LevelData_120 take indices 0–19, and
    /// LevelData_1 through LevelData_20 take indices 20–39, so an index is not the table's number.
    /// </summary>
    public static string[] LevelDataTablePath = {
        "table/LevelData_101",
        "table/LevelData_102",
        "table/LevelData_103",
        "table/LevelData_104",
        "table/LevelData_105",
        "table/LevelData_106",
        "table/LevelData_107",
        "table/LevelData_108",
        "table/LevelData_109",
        "table/LevelData_110",
        "table/LevelData_111",
        "table/LevelData_112",
        "table/LevelData_113",
        "table/LevelData_114",
        "table/LevelData_115",
        "table/LevelData_116",
        "table/LevelData_117",
        "table/LevelData_118",
        "table/LevelData_119",
        "table/LevelData_120",
        "table/LevelData_1",
        "table/LevelData_2",
        "table/LevelData_3",
        "table/LevelData_4",
        "table/LevelData_5",
        "table/LevelData_6",
        "table/LevelData_7",
        "table/LevelData_8",
        "table/LevelData_9",
        "table/LevelData_10",
        "table/LevelData_11",
        "table/LevelData_12",
        "table/LevelData_13",
        "table/LevelData_14",
        "table/LevelData_15",
        "table/LevelData_16",
        "table/LevelData_17",
        "table/LevelData_18",
        "table/LevelData_19",
        "table/LevelData_20"
    };

}
