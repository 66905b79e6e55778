// Stand-in for Mono.Android's Android.Runtime.ResourceIdManager (the Android workload is not on these machines).
// On a device it rewrites the resource ids of library assemblies; without an Android runtime the ids stay as compiled.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
