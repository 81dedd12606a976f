// Stand-in for the Unity engine: sprites, textures, renderers, animation, audio, text and
// scriptable assets, and the attributes that scripts put on their fields and classes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        private readonly byte[] m_Data;

        public Texture2D(int width, int height)
        {
            // Four bytes per pixel and no mipmaps, so GetRawTextureData returns less data than
            // Unity's, whose default Texture2D has a mip chain.
            m_Data = new byte[width * height * 4];
        }

        internal Texture2D(byte[] data)
        {
            m_Data = data;
        }

        public byte[] GetRawTextureData() => m_Data;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public string sortingLayerName = "Default";
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    [Serializable]
    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float normalizedTime;
    }

    /// <summary>
    /// Named clips; it remembers what it plays (nothing is animated here).
    /// </summary>
    public class Animation : Component
    {
        public AnimationClip clip;
        [SerializeField] private List<AnimationState> m_States = new List<AnimationState>();
        private string m_Playing;

        public AnimationState this[string name] => m_States.Find(state => state.name == name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States.RemoveAll(state => state.name == newName);
            m_States.Add(new AnimationState { name = newName, clip = clip });
        }

        public AnimationClip GetClip(string name) => this[name]?.clip;

        public bool Play()
        {
            m_Playing = clip?.name;
            return clip != null;
        }

        public bool Play(string animation)
        {
            if (this[animation] == null)
            {
                return false;
            }
            m_Playing = animation;
            return true;
        }

        /// <summary>
        /// This stays true until Stop or another Play, unlike Unity, where IsPlaying turns false
        /// when a non-looping clip ends.
        /// </summary>
        public bool IsPlaying(string name) => m_Playing == name;

        public void Stop()
        {
            m_Playing = null;
        }

        public void Rewind()
        {
            foreach (AnimationState state in m_States)
            {
                state.normalizedTime = 0;
            }
        }
    }

    public class Animator : Component
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Raised for every clip that Play or PlayOneShot plays.
        /// </summary>
        public static event Action<AudioSource, AudioClip> Played;

        public AudioClip clip;
        public float volume = 1f;

        public void Play()
        {
            if (clip != null)
            {
                Played?.Invoke(this, clip);
            }
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        /// <summary>
        /// The source remembers the clip in its clip field.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            // volumeScale is ignored. Unity's PlayOneShot leaves the clip field unchanged and
            // scales the volume.
            this.clip = clip;
            Play();
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text => m_Text;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => Activator.CreateInstance<T>();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }
}
