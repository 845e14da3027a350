using UnityEngine;

/// <summary>
/// On a bullet: shows the model of its colour and, on hitting something solid, splashes that
/// colour's particles and goes back to the BulletManager's pool.
/// </summary>
public class HitReaction : MonoBehaviour
{
    public ColorCube.CubeColor color;
    public GameObject[] colorModels;

    private BulletParticleManager particleManager;

    void Start()
    {
        particleManager = FindObjectOfType<BulletParticleManager>();
    }

    /// <summary>
    /// colorModels follow the order of CubeColor; only the given colour's model shows.
    /// </summary>
    public void UpdateColor(ColorCube.CubeColor newColor)
    {
        for (int i = 0; i < colorModels.Length; i++)
        {
            colorModels[i].SetActive(i == (int)newColor);
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Triggers, such as the player's action sphere, are passed through.
        if (!collider.isTrigger)
        {
            particleManager.Emit(color, transform.position);
            // An inactive bullet is free for BulletManager to reuse.
            gameObject.SetActive(false);
        }
    }
}
