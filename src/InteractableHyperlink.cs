/*
 * Shows a highlight and a prompt while the player stands inside the object's sphere collider
 * bounds and faces it. Pressing Submit in that state opens pagePath.
 */
using UnityEngine;

public class InteractableHyperlink : MonoBehaviour
{
    public Transform playerTransform;
    public Transform mainCamera;
    public GameObject selectEffect;
    public GameObject selectText;
    public string pagePath;
    SphereCollider sphereCollider;
    IntroCutscene cutscene;

    public float cameraLookMargin = 0.8f;

    void Start()
    {
        sphereCollider = GetComponent<SphereCollider>();
        selectEffect.SetActive(false);

        cutscene = FindObjectOfType<IntroCutscene>();
    }

    // Update is called once per frame
    void Update()
    {
        // Bounds is the collider's axis-aligned box, so points near its corners that lie outside
        // the sphere also count as inside.
        if (sphereCollider.bounds.Contains(playerTransform.position))
        {
            Vector3 dir = Vector3.ProjectOnPlane(playerTransform.forward, Vector3.up);
            Vector3 dirToButton = Vector3.ProjectOnPlane(transform.position - playerTransform.position, Vector3.up);
            // Both directions are flattened onto the ground plane before the dot product. A margin
            // of 0.8 accepts a facing within about 37 degrees of the object.
            if (Vector3.Dot(dir.normalized, dirToButton.normalized) > cameraLookMargin)
            {
                selectText.SetActive(true);
                selectEffect.SetActive(true);
                if (Input.GetButtonDown("Submit"))
                {
                    Application.OpenURL(pagePath);
                }
                // The early return keeps the highlight shown. Every other path falls through and
                // hides it.
                return;
            }
        }
        selectEffect.SetActive(false);
        selectText.SetActive(false);
    }
}
