// Stand-in for the engine's (UnityEngine's) UI, events and event system: buttons, input fields,
// the canvas scaler, UnityEvent and EventTrigger, only the members that the game's scripts call.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        public void RemoveAllListeners() => calls.Clear();

        public void Invoke()
        {
            foreach (var call in calls.ToArray())
                Host.Try(() => call());
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray())
                Host.Try(() => call(arg0));
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick }

    public class BaseEventData
    {
    }

    /// <summary>
    /// A pointer event calls the entries of its type.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers { get; } = new List<Entry>();

        public void OnPointerDown(BaseEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);

        public void OnPointerClick(BaseEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);

        /// <summary>
        /// Only pointer-down and pointer-click reach this stub's Execute, so entries for
        /// PointerEnter, PointerExit or PointerUp are never called here, unlike the engine's
        /// EventTrigger, which also handles those events.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id)
                    entry.callback.Invoke(eventData);
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>
    /// Imported by the scripts, which call none of it.
    /// </summary>
    public static class Assert
    {
    }
}
