// Stand-in for the Unity engine: namespaces the game imports with nothing of them called.
namespace UnityEngine.Assertions {
    public static class Assert { }
}

namespace UnityEngine.Events {
    public delegate void UnityAction();
}
