using UnityEngine;

/// <summary>
/// The player's colour gun and respawn. Pickups unlock colours; Fire1 shoots the ammo colour and
/// Fire2 steps to the next unlocked one. Restart puts the player at the last checkpoint entered.
/// </summary>
public class ColorShooterController : MonoBehaviour
{
    [Header("Actions")]
    public int reactionStrength = 5;
    public float highJump = 10f;
    public float waveSoundDistance = 5f;
    public AudioSource audioSource;
    public AudioClip highJumpSound;
    public AudioClip blueSound;

    [Header("Weapon")]
    public bool hasWeapon;
    public bool canShootRed;
    public bool canShootBlue;
    public bool canShootYellow;
    public bool canShootGreen;
    public ColorCube.CubeColor ammoType;
    public Transform shootPoint;
    public float bulletVelocity = 20f;
    public bool bulletGravity;
    public GameObject[] weapons;

    private Rigidbody rb;
    private BulletManager bulletManager;
    private PropController[] props;
    private Checkpoint checkpoint;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        bulletManager = FindObjectOfType<BulletManager>();
        props = FindObjectsOfType<PropController>();
        checkpoint = FindObjectOfType<Checkpoint>();
        UpdateWeapon();
    }

    void Update()
    {
        if (!hasWeapon)
        {
            return;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            bulletManager.SpawnBullet(shootPoint.position, shootPoint.rotation, ammoType, bulletVelocity, bulletGravity);
        }

        if (Input.GetButtonDown("Fire2"))
        {
            // In the order of CubeColor, and round again to the current colour.
            bool[] canShoot = { canShootRed, canShootBlue, canShootYellow, canShootGreen };
            for (int i = 1; i <= canShoot.Length; i++)
            {
                int next = ((int)ammoType + i) % canShoot.Length;
                if (canShoot[next])
                {
                    ammoType = (ColorCube.CubeColor)next;
                    break;
                }
            }
            UpdateWeapon();
        }
    }

    /// <summary>
    /// Shows the weapon of the ammo colour while the player has a weapon, and hides the rest.
    /// </summary>
    public void UpdateWeapon()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            weapons[i].SetActive(hasWeapon && i == (int)ammoType);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        Checkpoint entered = collider.GetComponent<Checkpoint>();
        if (entered)
        {
            checkpoint = entered;
        }
    }

    /// <summary>
    /// Puts the player at the current checkpoint, stopped, and every prop back at its start.
    /// </summary>
    public void RespawnPlayer()
    {
        transform.position = checkpoint.transform.position;
        transform.rotation = checkpoint.transform.rotation;
        rb.velocity = Vector3.zero;
        foreach (PropController prop in props)
        {
            prop.Reset();
        }
    }
}
