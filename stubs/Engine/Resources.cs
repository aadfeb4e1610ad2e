// Stand-in for UnityEngine.Resources: nothing is held in memory that could be unloaded.
namespace UnityEngine
{
    public static class Resources
    {
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation();
        }
    }
}
