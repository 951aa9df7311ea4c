/*
 * Rescales the object uniformly every frame, in edit mode too, to follow the main orthographic
 * camera's visible width.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SlingshotResizer : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
        UpdateScale();
    }

    void UpdateScale()
    {
        float cameraWidth = (float)(Camera.main.orthographicSize * 2.0 * Screen.width / Screen.height);
        float targetWidth = 14.3f;

        // A camera width equal to targetWidth gives scale 1, and 28.6 gives 2.
        float scale = cameraWidth / targetWidth;
        transform.localScale = new Vector3(scale, scale, scale);
    }
}
