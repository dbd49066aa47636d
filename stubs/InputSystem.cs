// Stand-in for Unity's Input System package (UnityEngine.InputSystem): actions with started,
// performed and canceled callbacks, polled values, and an asset to find them by name. The host
// presses and releases actions through Press and Release. Plain stand-in, not the package's code.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Disabled, Waiting, Started, Performed, Canceled }

    public class InputControl
    {
        public string path { get; internal set; }
    }

    public class InputAction
    {
        readonly InputControl control;
        Vector2 value;
        bool pressed;

        public string name { get; }
        public bool triggered { get; private set; }
        public InputActionPhase phase { get; private set; } = InputActionPhase.Waiting;

        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name, string controlPath = null)
        {
            this.name = name;
            control = new InputControl { path = controlPath ?? "/Keyboard/" + name.ToLowerInvariant() };
        }

        public T ReadValue<T>() where T : struct => (T)(typeof(T) == typeof(float) ? value.x : (object)value);

        public bool IsPressed() => pressed;

        /// <summary>For the host: the action goes down with a value; started, then performed, callbacks run.</summary>
        public void Press(Vector2 pressedValue)
        {
            value = pressedValue;
            pressed = true;
            Raise(InputActionPhase.Started, started);
            triggered = true;
            try { Raise(InputActionPhase.Performed, performed); }
            finally { triggered = false; }
        }

        /// <summary>For the host: the action goes up with value 0; canceled callbacks run.</summary>
        public void Release()
        {
            value = Vector2.zero;
            pressed = false;
            Raise(InputActionPhase.Canceled, canceled);
            phase = InputActionPhase.Waiting;
        }

        void Raise(InputActionPhase next, Action<CallbackContext> handlers)
        {
            phase = next;
            handlers?.Invoke(new CallbackContext(this));
        }

        public struct CallbackContext
        {
            readonly InputActionPhase at;

            internal CallbackContext(InputAction action)
            {
                this.action = action;
                at = action.phase;
            }

            public InputAction action { get; }
            public InputControl control => action.control;
            public InputActionPhase phase => at;
            public bool started => at == InputActionPhase.Started;
            public bool performed => at == InputActionPhase.Performed;
            public bool canceled => at == InputActionPhase.Canceled;
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly List<InputAction> actions = new List<InputAction>();

        public InputAction AddAction(string actionName, string controlPath = null)
        {
            var action = new InputAction(actionName, controlPath);
            actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            InputAction found = actions.Find(a => string.Equals(a.name, actionNameOrId, StringComparison.OrdinalIgnoreCase));
            if (found == null && throwIfNotFound) throw new ArgumentException("No action named '" + actionNameOrId + "'");
            return found;
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    /// <summary>Present so that the scripts' using directive for this namespace resolves; nothing here is called.</summary>
    public static class InputUtilities { }
}
