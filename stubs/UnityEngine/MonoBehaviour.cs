// Stand-in for UnityEngine.MonoBehaviour (Unity is not on this machine): coroutines and
// Invoke by name over the simulated clock of Engine; Awake/OnEnable/Start/Update/OnDisable/
// OnDestroy are found by reflection and called by Engine.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner == null || destroyed || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }
        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time);
    }
}
