/*
 * Shows a smoothed frame rate: each frame moves the averaged frame time a tenth of the way toward
 * the unscaled delta.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestingFPS : MonoBehaviour
{
    [SerializeField] private Text txtFrameRate;

    private float deltaTime = 0.0f;

    void Update()
    {
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        this.txtFrameRate.text = string.Format("FPS: {0}", Mathf.Ceil(fps));
    }
}
