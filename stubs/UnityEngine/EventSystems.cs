// Stand-in for UnityEngine.EventSystems: the types the scripts' interfaces name.
namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public class PointerEventData { }
}
