/*
 * Records a rigidbody prop's starting pose in Start so Reset can put it back there, stop its
 * motion and reactivate it.
 */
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

    public void Reset()
    {
        rb.velocity = Vector3.zero;
        rb.position = startPosition;
        rb.rotation = startRotation;
        rb.angularVelocity = Vector3.zero;
        gameObject.SetActive(true);
    }
}
