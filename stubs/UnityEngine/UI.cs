// Stand-in for Unity's UI, events, audio mixer and render-pipeline volume types (UnityEngine.UI,
// .Events, .Audio, .Rendering, .Rendering.Universal). They keep what is set on them; nothing is
// drawn or mixed. Plain stand-in, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        protected List<Delegate> calls = new List<Delegate>();

        /// <summary>A copy whose listeners' targets are mapped, as Instantiate does for the copied hierarchy.</summary>
        internal UnityEventBase CloneWith(Func<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(d => d.Target is Object && map(d.Target) != d.Target
                ? Delegate.CreateDelegate(d.GetType(), map(d.Target), d.Method) : d).ToList();
            return copy;
        }

        protected void InvokeAll(params object[] args)
        {
            foreach (Delegate d in calls.ToArray()) d.DynamicInvoke(args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => InvokeAll();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Slider : Behaviour
    {
        public float minValue = 0f, maxValue = 1f;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        float current;

        public float value
        {
            get => current;
            set
            {
                float next = Mathf.Clamp(value, minValue, maxValue);
                if (next == current) return;
                current = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    public class GridLayoutGroup : Behaviour { }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            // Always returns true here, even for a name that is not exposed; Unity's
            // AudioMixer.SetFloat returns false for such a name.
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeParameter<T>
    {
        public T value;
    }

    /// <summary>
    /// No bounds and no clamping in this stub; URP's ClampedFloatParameter takes a minimum and
    /// maximum in its constructor and clamps values to them.
    /// </summary>
    public class ClampedFloatParameter : VolumeParameter<float> { }

    public class ColorParameter : VolumeParameter<Color> { }

    public class VolumeComponent : ScriptableObject { }

    public class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// A second component of a type already in the list is added here, where Unity's
        /// VolumeProfile.Add throws InvalidOperationException.
        /// </summary>
        public T Add<T>() where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }

    public class Volume : Behaviour
    {
        public VolumeProfile profile;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public class Vignette : VolumeComponent
    {
        public ColorParameter color = new ColorParameter();
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }

    public class Bloom : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter();
    }
}
