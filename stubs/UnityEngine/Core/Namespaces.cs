// Stand-in for the Unity engine: namespaces the game imports with nothing of them called.
namespace UnityEngine.Assertions {
    public static class Assert { }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
