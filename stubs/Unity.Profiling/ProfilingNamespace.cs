// Stand-in for the Unity engine's Unity.Profiling namespace: the code only imports it.
namespace Unity.Profiling
{
    internal static class ProfilingNamespace { }
}
