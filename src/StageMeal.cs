/*
 * Lets the player eat a served stage meal. While the player is inside its sphere collider and the
 * camera faces it, a prompt and a highlight show, and Submit plays the eat effect, hides the food
 * and passes stagePath to IntroCutscene. Appear activates the object and plays its appear effect.
 * Each meal can be eaten once.
 */
using UnityEngine;

public class StageMeal : MonoBehaviour
{
    public Transform playerTransform;
    public Transform mainCamera;
    public GameObject food;
    public GameObject selectEffect;
    public GameObject selectText;
    public string stagePath;
    public ParticleEffect appearEffect;
    public ParticleEffect eatEffect;
    public float cameraLookMargin = 0.8f;

    private SphereCollider sphereCollider;
    private bool hasConsumedFood;
    private IntroCutscene cutscene;

    private void Start()
    {
        sphereCollider = GetComponent<SphereCollider>();
        selectEffect.SetActive(false);
        cutscene = FindObjectOfType<IntroCutscene>();
    }

    private void Update()
    {
        if (sphereCollider.bounds.Contains(playerTransform.position) && !hasConsumedFood)
        {
            // The dot product of the camera's forward vector and the unit direction to the meal is
            // the cosine of the angle between them. The default 0.8 passes within about 37
            // degrees.
            if (Vector3.Dot(mainCamera.forward, (transform.position - mainCamera.position).normalized) > cameraLookMargin)
            {
                selectText.SetActive(true);
                selectEffect.SetActive(true);

                if (Input.GetButtonDown("Submit"))
                {
                    eatEffect.Emit();
                    food.SetActive(false);
                    // Once eaten, Update takes the outer else branch and keeps the prompt and
                    // highlight hidden.
                    hasConsumedFood = true;
                    cutscene.ConsumeStageMeal(stagePath);
                }
            }
            else
            {
                selectEffect.SetActive(false);
                selectText.SetActive(false);
            }
        }
        else
        {
            selectEffect.SetActive(false);
            selectText.SetActive(false);
        }
    }

    public void Appear()
    {
        gameObject.SetActive(true);
        appearEffect.Emit();
    }
}
