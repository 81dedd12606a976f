/*
 * Maps integer ids to sprites in an asset list; GetIcon returns the first match or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IconScriptableData
{
    public int id;
    public Sprite icon;
}

[CreateAssetMenu]
public class IconScriptable : ScriptableObject
{
    public List<IconScriptableData> data = new List<IconScriptableData>();

    public Sprite GetIcon(int id)
    {
        // Linear scan, so lookup cost grows with the list size.
        for (int i = 0; i < data.Count; i++)
        {
            if (data[i].id == id)
            {
                return data[i].icon;
            }
        }

        return null;
    }
}
