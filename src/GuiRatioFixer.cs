/*
 * Runs once at start and multiplies the x scale by 4:3 over the screen ratio; for example,
 * 1920x1080 gives 1.333/1.778 = 0.75.
 */
using UnityEngine;

public class GuiRatioFixer : MonoBehaviour {

    public float m_NativeRatio = (512.0f / 384.0f);

    void Start () {

        float orgRatio = (float)Screen.width / Screen.height;

        Vector3 scale = transform.localScale;

        scale.x *= m_NativeRatio / orgRatio;

        transform.localScale = scale;
    }
}
