// Stand-in of the Unity engine for this project: sprites, the camera, animators and sound. Nothing is
// drawn or heard; sounds are printed. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public int sortingOrder;
    }

    /// <summary>
    /// An orthographic camera over a fixed screen of 1920 by 1080 pixels, 10 world units high.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        private const float ScreenWidth = 1920;
        private const float ScreenHeight = 1080;
        private const float UnitsPerPixel = 10f / ScreenHeight;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault();

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (screen.x - ScreenWidth / 2) * UnitsPerPixel, centre.y + (screen.y - ScreenHeight / 2) * UnitsPerPixel, centre.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 centre = transform.position;
            return new Vector3((world.x - centre.x) / UnitsPerPixel + ScreenWidth / 2, (world.y - centre.y) / UnitsPerPixel + ScreenHeight / 2, world.z - centre.z);
        }
    }

    /// <summary>
    /// Keeps its parameters; a clip event put on a trigger calls the named method of the object's
    /// scripts the given time after the trigger is set, as an animation event would.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new();
        [SerializeField] private List<(string trigger, float time, string method)> clipEvents = new();

        public void SetBool(string name, bool value) => _bools[name] = value;

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;

        public void SetTrigger(string name)
        {
            foreach (var clipEvent in clipEvents.Where(e => e.trigger == name))
            {
                Engine.Schedule(gameObject, clipEvent.time, () => Engine.AnimationEvent(gameObject, clipEvent.method));
            }
        }

        public void AddClipEvent(string trigger, float time, string method) => clipEvents.Add((trigger, time, method));
    }

    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>
    /// Prints "[sound] name" for each clip it plays.
    /// </summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        private double _playingUntil;

        public bool isPlaying => Time.unscaledTimeAsDouble < _playingUntil;

        public void Play()
        {
            _playingUntil = Time.unscaledTimeAsDouble + clip.length;
            Console.WriteLine("[sound] " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot is null)
            {
                Debug.LogWarning("PlayOneShot was called with no clip");
                return;
            }
            Console.WriteLine("[sound] " + oneShot.name);
        }
    }
}
