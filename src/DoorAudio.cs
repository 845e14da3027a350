/*
 * Plays a door sound when the door swings away from its rest position or through it, and limits
 * how often the sound can repeat.
 */
using UnityEngine;

public class DoorAudio : MonoBehaviour
{
    private AudioSource audioSource;

    public float angleMargin = 0.01f;
    public float audioCooldown = 0.75f;

    private float lastAudio;
    private bool withinMargin;
    private float startAngle;
    private float lastAngle;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        lastAngle = transform.localRotation.y;
    }

    void OnEnable()
    {
        // This pushes the earliest sound to twice the cooldown after enabling. For example, with a
        // cooldown of 0.75 and enabling at t=10, the door cannot sound before t=11.5.
        lastAudio = Time.time + audioCooldown;
    }

    // Update is called once per frame
    void Update()
    {
        // This is the quaternion's y component, not an Euler angle. Its sign shows which side of
        // rest the door is on.
        float angle = transform.localRotation.y;
        // The sound is triggered by leaving the near-zero margin or by a sign change between
        // frames, which means the door swung through rest.
        if ((withinMargin && Mathf.Abs(angle) > angleMargin) || Mathf.Sign(lastAngle) == -Mathf.Sign(angle))
        {
            if (Time.time > lastAudio + audioCooldown)
            {
                lastAudio = Time.time;
                audioSource.Play();
            }
        }

        withinMargin = Mathf.Abs(angle) < angleMargin;
        lastAngle = angle;
    }
}
