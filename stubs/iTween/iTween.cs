// Replacement for the iTween animation library (not on this machine): MoveTo/MoveAdd add an iTween
// component that moves its object's transform (world position, linear) over `time` simulated seconds
// in Update, then removes itself. A new move on an object replaces the move still running there.
using UnityEngine;

public class iTween : MonoBehaviour
{
    public float time;
    Vector3 target, amount;
    bool relative, started, done;
    float elapsed;
    Vector3 from;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Begin(target, position, false, time);
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Begin(target, amount, true, time);
    }

    static void Begin(GameObject go, Vector3 v, bool relative, float time)
    {
        iTween tween = null;
        foreach (iTween t in go.GetComponents<iTween>())
            if (!t.done) tween = t;
        if (tween == null) tween = go.AddComponent<iTween>();
        tween.target = v; tween.amount = v; tween.relative = relative; tween.time = time;
        tween.started = false; tween.elapsed = 0;
    }

    void Update()
    {
        if (done) return;
        if (!started)
        {
            from = transform.position;
            if (relative) target = new Vector3(from.x + amount.x, from.y + amount.y, from.z + amount.z);
            started = true;
        }
        elapsed += Time.deltaTime;
        float k = time <= 0 || elapsed >= time ? 1f : elapsed / time;
        transform.position = new Vector3(from.x + (target.x - from.x) * k, from.y + (target.y - from.y) * k, from.z + (target.z - from.z) * k);
        if (k >= 1f)
        {
            done = true;
            Destroy(this);
        }
    }
}
