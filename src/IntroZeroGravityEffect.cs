/*
 * Makes a rigidbody drift as if gravity were switched off. ActivateZeroGravity turns off gravity
 * and concave mesh colliders and records the time. After a random per-object delay, Update gives
 * the body one random spin and one push along forceDirection. Each Vector2 field holds a min and
 * max range for Random.Range.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class IntroZeroGravityEffect : MonoBehaviour
{

    public Vector2 effectDelay;
    public Vector3 forceDirection;
    public Vector2 forceIntensity;
    public Vector2 torqueIntensity;

    private Rigidbody rb;
    private bool zeroGravity;
    private bool forcesApplied;
    private float startDelay;        
    /// <summary>
    /// Infinity keeps the time check in Update false until ActivateZeroGravity records a real time.
    /// </summary>
    private float effectTime = float.PositiveInfinity;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        startDelay = Random.Range(effectDelay.x, effectDelay.y);
    }

    void Update()
    {
        if (!forcesApplied && zeroGravity && Time.time > effectTime + startDelay)
        {
            forcesApplied = true;
            ApplyForces();
        }
    }

    public void ActivateZeroGravity()
    {
        zeroGravity = true;
        effectTime = Time.time;
        MeshCollider[] meshColliders = transform.GetComponentsInChildren<MeshCollider>();

        for (int i = 0; i < meshColliders.Length; ++i)
        {
            // Unity does not allow non-convex MeshColliders on a non-kinematic rigidbody, so they
            // are turned off before ApplyForces clears isKinematic.
            if (!meshColliders[i].convex)
            {
                meshColliders[i].enabled = false;
            }
        }

        rb.useGravity = false;
    }

    private void ApplyForces()
    {
        rb.isKinematic = false;
        rb.AddTorque(Random.onUnitSphere * Random.Range(torqueIntensity.x, torqueIntensity.y), ForceMode.VelocityChange);
        // VelocityChange ignores mass, so both intensity ranges are direct speed changes.
        rb.AddForce(forceDirection.normalized * Random.Range(forceIntensity.x, forceIntensity.y), ForceMode.VelocityChange);
    }
}
