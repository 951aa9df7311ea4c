// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and the EventSystem: components
// that keep their state; a button's calls are set by the scene as persistent calls and re-pointed in clones.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] args;
        }

        List<PersistentCall> calls = new List<PersistentCall>();

        /// <summary>A call the scene sets, as the inspector does: with its fixed argument, or none to take the event's.</summary>
        public void AddPersistentListener(Delegate call, params object[] args)
        {
            calls.Add(new PersistentCall { target = (Object)call.Target, method = call.Method, args = args });
        }

        internal UnityEventBase CloneWith(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.calls = calls.Select(c => new PersistentCall { target = (Object)Cloning.Copy(c.target, map), method = c.method, args = c.args }).ToList();
            return copy;
        }

        protected void InvokeCalls(object[] eventArgs)
        {
            foreach (PersistentCall c in calls.ToList())
                if (c.target != null)
                    Engine.Invoke(c.method, c.target, c.args.Length > 0 || c.method.GetParameters().Length == 0 ? c.args : eventArgs);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokeCalls(new object[0]);
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokeCalls(new object[] { arg0 });
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        static readonly Material defaultMaterial = new Material { name = "Default UI Material" };
        Material assigned;

        public Color color = Color.white;

        public Material material { get { return assigned ?? defaultMaterial; } set { assigned = value; } }
        public Material materialForRendering { get { return material; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool on = true;

        public ToggleEvent onValueChanged = new ToggleEvent();

        // onValueChanged is raised only on a change.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 normalizedPosition;
    }

    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold = 10;

        void OnEnable()
        {
            current = this;
        }
    }
}
