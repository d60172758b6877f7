using UnityEngine;

/// <summary>
/// Used to duplicate source camera size for camera that moves from perspective to top view
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraDuplicatorScript : MonoBehaviour
{
    // [Camera] (Editor) Source camera
    public Camera Source;

    public Camera Pr_Camera { get; internal set; }

    private void Awake()
    {
        Pr_Camera = GetComponent<Camera>();
    }

    private void Update()
    {
        if (Source != null)
        {
            // Copies the size every frame so both cameras frame the same area.
            Pr_Camera.orthographicSize = Source.orthographicSize;
        }
    }
}
