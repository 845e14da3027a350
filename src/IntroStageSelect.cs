/*
 * Drives a greeter object in an intro hub. It greets the player when they come near, turns to face
 * them inside its sphere collider, and opens a stage picker on Submit. While picking, player
 * movement is disabled and both the player body and the camera are lerped toward the selected
 * monitor. Left or right input steps the choice once per press, and Submit spawns that stage's
 * StageMeal if the stage is unlocked. After a meal is served, the camera keeps turning toward it
 * until it is within cameraLookMargin degrees, then control returns. Nothing runs while
 * IntroCutscene reports the intro playing.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroStageSelect : MonoBehaviour
{
    [Header("Burguette Parameters")]
    public float lookSmoothing = 0.075f;
    public float greetDistance = 10f;
    public float stageSelectFov = 55f;
    public float fovSmoothing = 0.1f;
    public float cameraSmoothing = 0.1f;
    public float cameraLookMargin = 1f;

    [Header("Audio Parameters")]
    public AudioClip audioSelectStage;
    public AudioClip audioMealSpawn;

    [Header("Stage Select Parameters")]
    public Transform playerTransform;
    public Camera mainCamera;
    public PlayerMovementController playerController;
    /// <summary>
    /// Indexed by stageSelection along with stageLocked, stageNames and stageMeals, so each of
    /// those must be at least as long as monitors.
    /// </summary>
    public Transform[] monitors;
    public GameObject stageSelector;
    public GameObject stageLock;
    public GameObject stageSelectText;
    public StageMeal[] stageMeals;
    public bool[] stageLocked;
    public string[] stageNames;
    public Text stageNameText;
    public Color stageColorEnabled;
    public Color stageColorDisabled;

    private SphereCollider sphereCollider;
    private Quaternion startRotation;
    private Animator animator;
    private IntroCutscene introCutscene;
    private bool hasGreet;
    private bool stageSelect;
    private bool hasServedFood;
    /// <summary>
    /// True from entering selection until selection is cancelled or the camera settles on a served
    /// meal. While it is true the player controller stays disabled.
    /// </summary>
    private bool cameraControl;
    private int stageSelection;
    /// <summary>
    /// Holds the raw horizontal axis from the previous frame. The selection moves only when this
    /// was zero, so a held direction steps once.
    /// </summary>
    private float lastHorizontalInput;
    private float startFov;
    private AudioSource audioSource;
    private static int animatorParameterGreet = Animator.StringToHash("Greet");
    private static int animatorParameterLookBehind = Animator.StringToHash("LookBehind");
    private static int animatorParameterExcited = Animator.StringToHash("Excited");

    void Start()
    {
        sphereCollider = GetComponent<SphereCollider>();
        startRotation = transform.rotation;
        animator = GetComponent<Animator>();
        stageSelectText.SetActive(false);
        stageSelector.SetActive(false);
        introCutscene = FindObjectOfType<IntroCutscene>();
        startFov = mainCamera.fieldOfView;
        audioSource = GetComponent<AudioSource>();

        // Meals stay hidden until Appear is called when their stage is picked. Null slots are
        // skipped.
        for (int i = 0; i < stageMeals.Length; ++i)
        {
            if (stageMeals[i])
            {
                stageMeals[i].gameObject.SetActive(false);
            }
        }

        stageNameText.gameObject.SetActive(false);
    }

    void Update()
    {
        // Returning here also skips updating lastHorizontalInput during the intro.
        if (introCutscene.IsPlayingIntro())
        {
            return;
        }

        float horizontalInput = Input.GetAxisRaw("Horizontal");

        if (!hasGreet && Vector3.Distance(transform.position, playerTransform.position) < greetDistance)
        {
            hasGreet = true;
            animator.SetTrigger(animatorParameterGreet);
        }

        if (stageSelect)
        {
            cameraControl = true;
            playerController.enabled = false;
            stageSelector.SetActive(true);
            stageSelector.transform.position = monitors[stageSelection].position;

            // Example: with stageSelection at 1, a left press reads -1 while last frame read 0, so
            // the selection becomes 0. Holding left next frame changes nothing because
            // lastHorizontalInput is no longer zero.
            if (Mathf.Abs(lastHorizontalInput) < float.Epsilon)
            {
                if (horizontalInput < -float.Epsilon)
                {
                    --stageSelection;
                    audioSource.PlayOneShot(audioSelectStage);
                }

                if (horizontalInput > float.Epsilon)
                {
                    ++stageSelection;
                    audioSource.PlayOneShot(audioSelectStage);
                }
            }

            // Clamping after the step keeps presses past either end on the first or last monitor.
            // The select sound still plays for those presses.
            stageSelection = Mathf.Clamp(stageSelection, 0, monitors.Length - 1);

            // Locked stages ignore Submit. Serving a meal ends selection but leaves cameraControl
            // set, so the else branch below turns the view toward the meal.
            if (Input.GetButtonDown("Submit") && !stageLocked[stageSelection])
            {
                audioSource.PlayOneShot(audioMealSpawn);
                animator.SetTrigger(animatorParameterExcited);
                stageMeals[stageSelection].Appear();
                hasServedFood = true;
                stageSelect = false;
            }

            if (Input.GetButtonDown("Cancel"))
            {
                // Clearing cameraControl as well makes the next frame re-enable the player
                // controller.
                stageSelect = false;
                cameraControl = false;                
            }

            stageNameText.gameObject.SetActive(true);
            stageNameText.text = stageNames[stageSelection];

            if (stageLocked[stageSelection])
            {
                stageNameText.color = stageColorDisabled;
            }
            else
            {
                stageNameText.color = stageColorEnabled;
            }            

            // The player body only yaws toward the monitor, because the direction is flattened
            // onto the horizontal plane. The camera pitches within the plane perpendicular to the
            // player's right axis. Each moves a cameraSmoothing fraction of the way per frame.
            playerController.transform.rotation = Quaternion.Lerp(playerController.transform.rotation,
                Quaternion.LookRotation(
                    Vector3.ProjectOnPlane(monitors[stageSelection].position - playerTransform.position,
                        Vector3.up),
                    Vector3.up), cameraSmoothing);
            mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation,
                Quaternion.LookRotation(Vector3.ProjectOnPlane(monitors[stageSelection].position - mainCamera.transform.position, playerTransform.right),
                    Vector3.up), cameraSmoothing);

            stageLock.SetActive(stageLocked[stageSelection]);
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, stageSelectFov, fovSmoothing);
        }
        else
        {
            stageNameText.gameObject.SetActive(false);
            stageSelector.SetActive(false);
            stageLock.SetActive(false);
            mainCamera.fieldOfView = Mathf.Lerp(mainCamera.fieldOfView, startFov, fovSmoothing);

            // Player control returns only once cameraControl has been cleared.
            if (!cameraControl)
            {
                playerController.enabled = true;
            }
            else if (hasServedFood)
            {
                playerController.transform.rotation = Quaternion.Lerp(playerController.transform.rotation,
                    Quaternion.LookRotation(
                        Vector3.ProjectOnPlane(stageMeals[stageSelection].transform.position - playerTransform.position,
                            Vector3.up),
                        Vector3.up), cameraSmoothing);

                mainCamera.transform.rotation = Quaternion.Lerp(mainCamera.transform.rotation,
                    Quaternion.LookRotation(
                        Vector3.ProjectOnPlane(stageMeals[stageSelection].transform.position - mainCamera.transform.position,
                        playerTransform.right),
                        Vector3.up),
                    cameraSmoothing);

                // The target here is not projected, so the loop ends only when the camera really
                // points at the meal, within 1 degree by default.
                if (Quaternion.Angle(mainCamera.transform.rotation,
                        Quaternion.LookRotation(
                            stageMeals[stageSelection].transform.position - mainCamera.transform.position,
                            Vector3.up)) <
                    cameraLookMargin)
                {
                    cameraControl = false;
                }
            }
        }

        // hasServedFood is never cleared, so once a meal is served this object stops facing the
        // player and the prompt never shows again.
        if (sphereCollider.bounds.Contains(playerTransform.position) && !hasServedFood)
        {
            transform.rotation = Quaternion.Lerp(transform.rotation,
                Quaternion.LookRotation(
                    Vector3.ProjectOnPlane(playerTransform.position - transform.position,
                        Vector3.up),
                        Vector3.up), lookSmoothing);

            if (!stageSelect)
            {
                stageSelectText.SetActive(true);

                if (Input.GetButtonDown("Submit"))
                {
                    animator.SetTrigger(animatorParameterLookBehind);
                    stageSelect = true;
                }
            }
            else
            {
                stageSelectText.SetActive(false);
            }
        }
        else
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, startRotation, lookSmoothing);
            stageSelectText.SetActive(false);
        }

        // Stored last so next frame's edge check sees this frame's input.
        lastHorizontalInput = horizontalInput;
    }

    public bool StageSelecting()
    {
        return stageSelect;
    }
}
