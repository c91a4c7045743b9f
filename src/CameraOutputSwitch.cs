using UnityEngine;

/// <summary> Handles the camera output for the custom modules </summary>
public class CameraOutputSwitch : MonoBehaviour
{
    private Camera _camera;
    [SerializeField]
    private RenderTexture FallbackTexture;

    // Use this for initialization
    private void Awake()
    {
        _camera = GetComponent<Camera>();

        // Only the main camera renders to screen; any other camera is redirected to the texture.
        if (Camera.main != _camera)
        {
            Debug.Log("NOPE, SWITCH TO RENDER");

            _camera.targetTexture = FallbackTexture;
        }
    }

    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
