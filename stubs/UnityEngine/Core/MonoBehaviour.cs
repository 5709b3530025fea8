// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke timers, print).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; } = true;

        public static void print(object message) => Debug.Log(message);

        // The first step runs inside this call.
        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null)
                return null;
            if (go == null || dead || !go.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine) {
            if (routine != null && routine.owner == this)
                Coroutines.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine) {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.root == routine)
                    Coroutines.Stop(c);
        }

        public void StopAllCoroutines() {
            foreach (Coroutine c in coroutines.ToArray())
                Coroutines.Stop(c);
        }

        // ---- Invoke timers (scaled game time) ----

        public void Invoke(string methodName, float time) => CoreRuntime.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            CoreRuntime.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => CoreRuntime.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => CoreRuntime.CancelInvokes(this, methodName);

        public bool IsInvoking() => CoreRuntime.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => CoreRuntime.IsInvoking(this, methodName);
    }
}
