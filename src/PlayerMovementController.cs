using UnityEngine;

/// <summary>
/// Walks the player's Rigidbody and turns the body and camera with the mouse. Disabled during the
/// intro and the stage picker.
/// </summary>
public class PlayerMovementController : MonoBehaviour
{
    [System.Serializable]
    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
    }

    public MouseLook mouseLook = new MouseLook();
    public Transform cameraTransform;
    public float speed = 5f;

    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        transform.Rotate(Vector3.up, Input.GetAxis("Mouse X") * mouseLook.XSensitivity);
        cameraTransform.Rotate(Vector3.right, -Input.GetAxis("Mouse Y") * mouseLook.YSensitivity);

        // The vertical velocity is kept, so gravity and jumps still act.
        Vector3 move = (transform.right * Input.GetAxis("Horizontal") + transform.forward * Input.GetAxis("Vertical")) * speed;
        rb.velocity = new Vector3(move.x, rb.velocity.y, move.z);
    }
}
