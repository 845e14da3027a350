/*
 * Pools bullet objects so that shots reuse inactive instances instead of creating new ones. Start
 * fills the pool with deactivated copies. SpawnBullet then takes a free instance from NewBullet,
 * places and colours it, and launches it through its Rigidbody. A bullet becomes reusable once it
 * is deactivated.
 */
using System.Collections.Generic;
using UnityEngine;

public class BulletManager : MonoBehaviour
{
    public GameObject bulletPrefab;
    public int startInstances = 10;
    List<GameObject> bullets;

    // Start is called before the first frame update
    void Start()
    {
        bullets = new List<GameObject>();

        for (int i = 0; i < startInstances; i++)
        {
            bullets.Add(Instantiate(bulletPrefab));
            bullets[bullets.Count - 1].SetActive(false);
        }
    }

    /// <summary>
    /// Rotation is set before velocity, so the bullet's forward axis used for launching is already
    /// the new facing.
    /// </summary>
    public void SpawnBullet(Vector3 position, Quaternion rotation, ColorCube.CubeColor color, float velocity, bool useGravity)
    {
        var bullet = NewBullet();
        bullet.transform.position = position;
        bullet.transform.rotation = rotation;
        var react = bullet.GetComponent<HitReaction>();
        if (react)
        {
            react.color = color;
            react.UpdateColor(color);
        }

        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        if (rb)
        {
            // The speed is applied along the bullet's forward direction after it has been rotated.
            // Gravity can be switched on or off for each shot.
            rb.velocity = rb.transform.forward * velocity;
            rb.useGravity = useGravity;
        } 
    }

    /// <summary>
    /// Scans in list order for the first inactive bullet and restores its scale to one. If every
    /// bullet is active, a fresh instance is added, so the pool grows and never shrinks.
    /// </summary>
    private GameObject NewBullet()
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            if (!bullets[i].activeSelf)
            {
                bullets[i].SetActive(true);
                bullets[i].transform.localScale = Vector3.one;
                return bullets[i];
            }
        }

        bullets.Add(Instantiate(bulletPrefab));
        return bullets[bullets.Count - 1];
    }
}
