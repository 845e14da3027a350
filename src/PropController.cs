using UnityEngine;

public class PropController : MonoBehaviour
{
    private Vector3 startPosition;
    private Quaternion startRotation;
    private Rigidbody rb;

    void Start()
    {
        startPosition = transform.position;
        startRotation = transform.rotation;
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Returns the prop to its Start pose with no motion and reactivates it.
    /// </summary>
    public void Reset()
    {
        rb.velocity = new Vector3(0f, 0f, 0f);
        rb.position = startPosition;
        rb.rotation = startRotation;
        rb.angularVelocity = new Vector3(0f, 0f, 0f);
        gameObject.SetActive(true);
    }
}
