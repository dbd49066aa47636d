// Stand-in for Unity's plain components and assets: Animator, AudioSource, AudioClip,
// ParticleSystem, SpriteRenderer, Sprite, LineRenderer and Camera. They keep what is set on them so
// the host can show it; nothing is animated, played or rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();

        public static int StringToHash(string name)
        {
            // Unlike Unity, whose ids for a name stay the same across runs, string.GetHashCode may
            // give a different value from one run to the next.
            int hash = name.GetHashCode();
            names[hash] = name;
            return hash;
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetBool(int id, bool value) => SetBool(names[id], value);
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void SetTrigger(int id) => SetTrigger(names[id]);
        /// <summary>Whether the trigger has been set; as nothing animates, it stays set.</summary>
        public bool WasTriggered(string name) => triggers.Contains(name);
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip oneShot) => lastOneShot = oneShot;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
    }

    public class LineRenderer : Behaviour
    {
        readonly List<Vector3> points = new List<Vector3>();

        public int positionCount
        {
            get => points.Count;
            set
            {
                while (points.Count < value) points.Add(Vector3.zero);
                if (points.Count > value) points.RemoveRange(value, points.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                // Unity returns the first enabled camera tagged MainCamera, but this one does not
                // check whether the camera is enabled.
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        /// <summary>Orthographic: the screen's height spans twice orthographicSize around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            Vector3 at = transform.position;
            // Here z comes back as given and rotation is ignored, whereas Unity treats z as the
            // distance in front of the camera.
            return new Vector3(at.x + (position.x - Screen.width / 2f) * unitsPerPixel, at.y + (position.y - Screen.height / 2f) * unitsPerPixel, position.z);
        }
    }
}
