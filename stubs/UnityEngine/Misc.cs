// Stand-ins for the smaller Unity namespaces the game uses: Analytics (records what it is given),
// EventSystems, Events (UnityEvent), Rendering, Serialization, Audio, and TextMeshPro (TMPro).
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        AnalyticsDisabled
    }

    public static class Analytics
    {
        /// <summary>Stand-in only: every event sent while enabled, in order, for the host and tests.</summary>
        public static readonly List<(string Name, IDictionary<string, object> Data)> SentEvents = new List<(string, IDictionary<string, object>)>();

        public static bool enabled { get; set; } = true;
        public static bool deviceStatsEnabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (!enabled)
            {
                return AnalyticsResult.AnalyticsDisabled;
            }
            SentEvents.Add((customEventName, eventData));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult FlushEvents() => enabled ? AnalyticsResult.Ok : AnalyticsResult.AnalyticsDisabled;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }

    public class StandaloneInputModule : MonoBehaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners in the order added; Invoke calls a copy, so a listener may add or remove.</summary>
    public class UnityEvent<T0, T1>
    {
        readonly List<UnityAction<T0, T1>> listeners = new List<UnityAction<T0, T1>>();

        public void AddListener(UnityAction<T0, T1> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => listeners.Remove(call);
        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> a in listeners.ToArray())
            {
                a(arg0, arg1);
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType
    {
        Null = 4
    }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName)
        {
        }
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Placeholder so that `using UnityEngine.Audio;` compiles.</summary>
    public class AudioMixer : Object
    {
    }
}

namespace TMPro
{
    public abstract class TMP_Text : UnityEngine.UI.Graphic
    {
        public virtual string text { get; set; }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
