/*
 * Loads the icon and audio tables and every level table from Resources once per instance, then
 * serves them. Load must run first; until it does, the table getters return null and AllLevelDatas
 * is empty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton holding the icon and audio tables and the level tables, loaded once.
/// </summary>
public class ResourceManager
{
    private static ResourceManager m_Instance;
    public static ResourceManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new ResourceManager();
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Colour count of each group of GlobalResPath.LevelColors, in the same order: tables 101-120
    /// are the five-colour set, tables 1-20 the four-colour set.
    /// </summary>
    private static readonly int[] s_GroupColors = { 5, 4 };

    private bool m_IsLoaded = false;

    private IconScriptable m_IconTableAsset;
    public IconScriptable IconTableAsset
    {
        get { return m_IconTableAsset; }
    }

    private AudioScriptable m_AudioTableAsset;
    public AudioScriptable AudioTableAsset
    {
        get { return m_AudioTableAsset; }
    }

    private Dictionary<int, List<LevelData>> m_AllLevelDatas = new Dictionary<int, List<LevelData>>();
    public Dictionary<int, List<LevelData>> AllLevelDatas
    {
        get { return m_AllLevelDatas; }
    }

    public ResourceManager()
    {
        m_Instance = this;
    }

    public T LoadAsset<T>(string path) where T : Object
    {
        return Resources.Load<T>(path);
    }

    public void Load()
    {
        if (m_IsLoaded)
            return;

        m_IconTableAsset = LoadAsset<IconScriptable>(GlobalResPath.IconsPath);
        m_AudioTableAsset = LoadAsset<AudioScriptable>(GlobalResPath.AudiosPath);

        // index runs across all groups through the flat LevelDataTablePath list. For example, if
        // LevelColors were {20, 20}, group 0 would read paths 0-19 and group 1 would read paths
        // 20-39.
        int index = 0;
        for (int i = 0; i < GlobalResPath.LevelColors.Length; i++)
        {
            List<LevelData> list = new List<LevelData>();
            for (int j = 0; j < GlobalResPath.LevelColors[i]; j++, index++)
            {
                // A path with no asset gives null, so text.text throws and Load stops before
                // m_IsLoaded is set.
                TextAsset text = LoadAsset<TextAsset>(GlobalResPath.LevelDataTablePath[index]);
                list.Add(JsonConvertHelper.Convert<LevelData>(text.text));
            }
            // The key is the group's colour count from s_GroupColors, not i, so group 0 is stored
            // under 5 and group 1 under 4. s_GroupColors needs at least as many entries as
            // LevelColors.
            m_AllLevelDatas.Add(s_GroupColors[i], list);
        }
        m_IsLoaded = true;
    }
}
