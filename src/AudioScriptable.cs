/*
 * Stores audio entries in an asset list and looks one up by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioScriptableData
{
    public int id;
    [Range(0f, 5f)]
    public float Volume;
    public AudioClip Clip;
}

[CreateAssetMenu]
public class AudioScriptable : ScriptableObject
{
    public List<AudioScriptableData> AllAudioDatas = new List<AudioScriptableData>();

    public AudioScriptableData GetAudioData(int id)
    {
        // This linear scan returns the first entry with a matching id, so any later duplicates are
        // never reached; it returns null when none match.
        for (int i = 0; i < AllAudioDatas.Count; i++)
        {
            if (AllAudioDatas[i].id == id)
            {
                return AllAudioDatas[i];
            }
        }

        return null;
    }
}
