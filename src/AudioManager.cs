/*
 * Routes each sound request to one of two AudioSources given by Init, which must run before any
 * Play call or PlayOneShot is called on null. The clip and its volume come from ResourceManager's
 * audio table, looked up by the enum's integer value, so ResourceManager.Load must have loaded
 * that table first.
 */
using UnityEngine;

/// <summary>
/// Lazily created singleton playing the audio table's clips: clear sounds on one source, the
/// others on the second.
/// </summary>
public class AudioManager
{
    private static AudioManager m_Instance;
    public static AudioManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new AudioManager();
            }
            return m_Instance;
        }
    }

    private AudioSource m_DestroySource;
    private AudioSource m_CoreSource;

    public AudioManager()
    {
        m_Instance = this;
    }

    public void Init(AudioSource destroy, AudioSource core)
    {
        m_DestroySource = destroy;
        m_CoreSource = core;
    }

    public void PlayDestroySound(ENSound id)
    {
        Play(m_DestroySource, id);
    }

    public void PlayCoreSound(ENSound id)
    {
        Play(m_CoreSource, id);
    }

    private void Play(AudioSource source, ENSound id)
    {
        AudioScriptableData data = ResourceManager.Instance.AudioTableAsset.GetAudioData((int)id);
        // An id with no entry in the table plays nothing.
        if (data == null)
            return;

        source.PlayOneShot(data.Clip, data.Volume);
    }
}
