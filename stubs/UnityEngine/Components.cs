// The Unity stand-in (not Unity): colliders, animation, sound and UI values. The art is blank
// placeholders: these hold their values and draw or move nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    /// <summary>
    /// A box of this size, centred on its object's position and along the world axes.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size;
    }

    public class Sprite : Object
    {
    }

    public class Animation : Behaviour
    {
    }

    /// <summary>
    /// Holds its parameters; its clips are art that is not here, so it moves nothing.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.GetValueOrDefault(name);

        public void Play(string stateName)
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Text : Behaviour
    {
        public string text;
    }

    public class Slider : Behaviour
    {
        public float value;
    }
}
