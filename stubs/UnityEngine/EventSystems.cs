// Stand-in for the Unity engine: the UnityEngine.EventSystems namespace (src only imports it).
namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }
}
