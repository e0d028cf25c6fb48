// Stand-in for the Unity engine: the UnityEngine.EventSystems namespace (src only imports it; the scenes wire EventTrigger).
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    /// <summary>Unity's EventTrigger with its one entry the scenes wire, pointer enter; the host's `hover NAME` invokes it.</summary>
    public class EventTrigger : Behaviour
    {
        public UnityEvent pointerEnter = new UnityEvent();
    }
}
