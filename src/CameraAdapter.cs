/*
 * Widens an orthographic camera so at least 10.8 units fit horizontally.
 */
using UnityEngine;

public class CameraAdapter : MonoBehaviour
{
    private const float BaseWidth = 10.8f;
    private const float BaseHeight = 19.2f;
    [HideInInspector] public float OffsetY = 0f;
    public Camera MapCamera;

    void Awake()
    {
        var orthSize = MapCamera.orthographicSize;
        var baseOrthSize = orthSize;
        float aspectRatio = Screen.width * 1.0f / Screen.height;

        // For example, size 9.6 at 1080×2400 gives a width of 8.64 < 10.8, so the size becomes 12
        // and OffsetY 2.4.
        if ((orthSize * 2f * aspectRatio) < BaseWidth)
        {
            orthSize = BaseWidth / (2f * aspectRatio);
            MapCamera.orthographicSize = orthSize;
            OffsetY = orthSize - baseOrthSize;
        }
    }
}
