// Stand-in for the namespace UnityEngine.Networking, which the scripts import without using anything from it.
namespace UnityEngine.Networking
{
}
