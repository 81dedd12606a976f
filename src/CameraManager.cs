/*
 * Keeps the camera passed to Attach for other code to read. Camera2D is null until Attach is
 * called, and a later Attach replaces it.
 */
using UnityEngine;

/// <summary>
/// Lazily created singleton holding the scene's 2D camera.
/// </summary>
public class CameraManager
{
    private static CameraManager m_Instance;
    public static CameraManager Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = new CameraManager();
            }
            return m_Instance;
        }
    }

    private Camera m_Camera2D;
    public Camera Camera2D
    {
        get { return m_Camera2D; }
    }

    public CameraManager()
    {
        m_Instance = this;
    }

    public void Attach(Camera camera)
    {
        m_Camera2D = camera;
    }
}
