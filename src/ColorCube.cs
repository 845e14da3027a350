using UnityEngine;

/// <summary>
/// Coloured cube that reacts to the player's action trigger. After each ActionHit it waits
/// actionCooldown seconds before it can react again.
/// </summary>
public class ColorCube : MonoBehaviour
{
    public enum CubeColor
    {
        red,
        blue,
        yellow,
        green
    }

    public CubeColor cubeColor;
    public bool keepActive;
    public float actionCooldown = 1f;

    private float lastActionTime = float.NegativeInfinity;
    private Rigidbody rb;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// A cube kept active is left alone by the player's action.
    /// </summary>
    public bool KeepActive()
    {
        return keepActive;
    }

    public bool CanDoAction()
    {
        return Time.time > lastActionTime + actionCooldown;
    }

    /// <summary>
    /// Keeps the time of the hit and knocks a loose cube up by strength.
    /// </summary>
    public void ActionHit(int strength, float time)
    {
        lastActionTime = time;
        if (rb && !rb.isKinematic)
        {
            rb.AddForce(new Vector3(0f, strength, 0f), ForceMode.VelocityChange);
        }
    }
}
