// Stand-in for the iTween plug-in's iTweenEvent: a named tween that moves its object to a target
// position over a time, landing on it exactly.
using UnityEngine;

public class iTweenEvent : MonoBehaviour {

    public string tweenName;
    public Vector3 position;
    public float time = 1f;

    private Vector3 from;
    private float elapsed = -1f;

    public static iTweenEvent GetEvent(GameObject obj, string name) {
        foreach (iTweenEvent e in obj.GetComponents<iTweenEvent>()) {
            if (e.tweenName == name) {
                return e;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts from where the object is, and stops any other tween of the object.
    /// </summary>
    public void Play() {
        foreach (iTweenEvent e in gameObject.GetComponents<iTweenEvent>()) {
            e.elapsed = -1f;
        }
        from = transform.position;
        elapsed = 0f;
    }

    void Update() {
        if (elapsed < 0f) {
            return;
        }
        elapsed += Time.deltaTime;
        transform.position = elapsed >= time ? position : from + (position - from) * (elapsed / time);
        if (elapsed >= time) {
            elapsed = -1f;
        }
    }
}
