using UnityEngine;

/// <summary> Billboard simple entre un objet et la camera principale </summary>
public class Billboard : MonoBehaviour
{
    private Camera cam;

    /// <summary> Initialize la camera </summary>
    private void Start()
    {
        cam = Camera.main;
    }

    /// <summary> Rotation du Billboard par rapport a la Camera principal </summary>
    private void Update()
    {
        // Pas de camera, assignation
        if (cam == null)
        {
            // Retries each frame until a camera tagged MainCamera exists, e.g. after a scene load.
            cam = Camera.main;
        }
        else
        {
            // LookAt points the forward axis at the camera, so content visible from the back may
            // render mirrored.
            transform.LookAt(cam.transform);
        }
    }
}
