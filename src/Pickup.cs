/*
 * Spins a colour weapon pickup. When an object with a ColorShooterController on the same layer
 * enters its trigger, the pickup unlocks its colour, makes it the current ammo, refreshes the
 * weapon and destroys itself.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public ColorCube.CubeColor color;
    public float spinSpeed = 5f;

    void Update()
    {
        // Rotate takes degrees, so spinSpeed is in degrees per second.
        transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime);
    }

    void OnTriggerEnter(Collider collider)
    {
        ColorShooterController colorShooter = collider.GetComponent<ColorShooterController>();
        // The layer match means only a shooter on this pickup's layer can collect it.
        if (colorShooter && collider.gameObject.layer == gameObject.layer)
        {
            colorShooter.hasWeapon = true;
            switch (color)
            {
                case ColorCube.CubeColor.blue:
                    colorShooter.canShootBlue = true;
                    break;
                case ColorCube.CubeColor.green:
                    colorShooter.canShootGreen = true;
                    break;
                case ColorCube.CubeColor.red:
                    colorShooter.canShootRed = true;
                    break;
                case ColorCube.CubeColor.yellow:
                    colorShooter.canShootYellow = true;
                    break;
            }
            colorShooter.ammoType = color;
            colorShooter.UpdateWeapon();
            Destroy(gameObject);
        }
    }
}
