/*
 * Plays the particle effect that matches a cube colour at a given point. There is one effect
 * object for each of the four colours, and it is moved to the point before it emits.
 */
using UnityEngine;

public class BulletParticleManager : MonoBehaviour
{
    public ParticleEffect redEffect;
    public ParticleEffect blueEffect;
    public ParticleEffect yellowEffect;
    public ParticleEffect greenEffect;

    public void Emit(ColorCube.CubeColor color, Vector3 position)
    {
        ParticleEffect particleEffect = null;
        // Unknown colours, and colours whose effect slot is unassigned, leave particleEffect null.
        // In that case nothing is moved or emitted.
        switch (color)
        {
            case ColorCube.CubeColor.red:
                particleEffect = redEffect;
                break;
            case ColorCube.CubeColor.blue:
                particleEffect = blueEffect;
                break;
            case ColorCube.CubeColor.yellow:
                particleEffect = yellowEffect;
                break;
            case ColorCube.CubeColor.green:
                particleEffect = greenEffect;
                break;
            default:
                break;
        }

        if (particleEffect)
        {
            // Each colour has only one effect object, so a new emission moves that shared effect
            // away from where it last played.
            particleEffect.transform.position = position;
            particleEffect.Emit();
        }
    }
}
