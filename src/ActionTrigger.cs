/*
 * Lets a player-side trigger act on ColorCube objects in its own layer while they overlap it. Each
 * qualifying cube receives a hit carrying the controller's reaction strength; yellow cubes below
 * the player give a high jump and blue cubes play a sound that gets quieter with distance.
 */
using UnityEngine;

public class ActionTrigger : MonoBehaviour
{
    private int reactionStrength;
    private ColorShooterController playerController;
    private Rigidbody rb;
    void Start()
    {
        // The controller and its Rigidbody come from the parent, and the strength is copied once
        // here, so later changes on the controller are not seen.
        playerController = GetComponentInParent<ColorShooterController>();
        rb = playerController.GetComponent<Rigidbody>();

        reactionStrength = playerController.reactionStrength;
    }

    private void OnTriggerStay(Collider collider)
    {
        //Check if in same layer
        if (collider.gameObject.layer == gameObject.layer)
        {
            ColorCube cube = collider.gameObject.GetComponent<ColorCube>();
            // KeepActive and CanDoAction gate the hit on every stay frame, so no hit or effect
            // happens while the cube refuses it.
            if (cube && !cube.KeepActive() && cube.CanDoAction())
            {
                cube.ActionHit(reactionStrength, Time.time);

                if (cube.cubeColor == ColorCube.CubeColor.yellow) {
                    // A high jump is given only when the player is not already rising faster than
                    // 1 and the cube is below the player.
                    if (rb.velocity.y <= 1)
                    {
                        if (cube.transform.position.y < playerController.transform.position.y)
                        {
                            rb.velocity = new Vector3(rb.velocity.x, playerController.highJump, rb.velocity.z);
                            playerController.audioSource.PlayOneShot(playerController.highJumpSound);
                        }
                    }
                }
                if(cube.cubeColor == ColorCube.CubeColor.blue)
                {
                    // Volume is waveSoundDistance divided by distance and clamped to 0..1. For
                    // example, 5 / 10 gives 0.5, and any distance up to 5 gives full volume.
                    playerController.audioSource.PlayOneShot(playerController.blueSound, Mathf.Clamp01(playerController.waveSoundDistance / Vector3.Distance(cube.transform.position, playerController.transform.position)));
                }
            }
        }
    }
}
