// Stand-in for UnityEngine.Video: the scripts import the namespace and use none of it.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour { }
}
