/*
 * Lets keyboard input move the game camera directly while its owner calls Update each frame. C
 * toggles the follow component, which makes Follow return early so manual moves persist; Equals
 * and Minus step one unit along the camera's forward on key release; W, A, S and D shift it 0.025
 * world units along z or x for every frame the key is held, so that speed depends on frame rate.
 */
using UnityEngine;

public class CameraModifier
{
    private CameraSystem cameraSystem;

    public CameraModifier(CameraSystem cameraSystem)
    {
        this.cameraSystem = cameraSystem;
    }

    private Vector3 horizontalTranslate = new Vector3(0.025f, 0.0f, 0.0f);
    private Vector3 verticalTranslate = new Vector3(0.0f, 0.0f, 0.025f);

    public void Update()
    {
        if (Input.GetKeyUp(KeyCode.C))
        {
            cameraSystem.GameCameraFollow.enabled = !cameraSystem.GameCameraFollow.enabled;
        }

        if (Input.GetKeyUp(KeyCode.Equals))
        {
            cameraSystem.GameCameraTransform.position += cameraSystem.GameCameraTransform.forward;
        }
        if (Input.GetKeyUp(KeyCode.Minus))
        {
            cameraSystem.GameCameraTransform.position -= cameraSystem.GameCameraTransform.forward;
        }

        if (Input.GetKey(KeyCode.W))
        {
            cameraSystem.GameCameraTransform.position += verticalTranslate;
        }
        if (Input.GetKey(KeyCode.S))
        {
            cameraSystem.GameCameraTransform.position -= verticalTranslate;
        }
        if (Input.GetKey(KeyCode.A))
        {
            cameraSystem.GameCameraTransform.position -= horizontalTranslate;
        }
        if (Input.GetKey(KeyCode.D))
        {
            cameraSystem.GameCameraTransform.position += horizontalTranslate;
        }
    }
}
