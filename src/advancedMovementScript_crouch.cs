/*
 * Crouches and stands the player by animating the capsule collider's height between the height
 * read in Awake and scale_crouch. The crouch key toggles only when grounded. While the player is
 * airborne and crouched, Update calls toggleCrouch every frame, so the player stands as soon as
 * canStand finds the space free. Each transition stops the running one and starts setCrouch from
 * the current height, so a reversal midway continues from the height already reached. The crouch
 * state goes to playerMoveMasterScript each frame, and getters expose the sliding settings.
 */
using UnityEngine;

public class advancedMovementScript_crouch : MonoBehaviour
{
    [Header("sphere")]
    [SerializeField] private float sphereRadius;
    [SerializeField] private Vector3 sphereOffset;

    [Header("parameters")]
    [SerializeField] private float lerpRate;

    [SerializeField] private float slideBoost;

    [SerializeField] private float minVel;
    [Header("crouch parameters")]
    [SerializeField] private float scale_crouch;

    [Range(0, 1)]
    [SerializeField] private float moveSpeed_sliding;

    [Range(0, 1)]
    [SerializeField] private float slideControl;

    [SerializeField] private float drag_sliding;

    ////////////////////////////////////////////////////////////

    private float scale_default;

    [Header("transforms")]
    [SerializeField] private Transform camHolder;

    private KeyCode crouch;

    private Rigidbody rb;

    private LayerMask notPlayer_mask;

    private bool isCrouching;

    private Transform orientation;

    private CapsuleCollider col;

    private playerMoveMasterScript PMMS;

    private float elapsedTime;

    private void Awake()
    {
        PMMS = GetComponent<playerMoveMasterScript>();
        col = GetComponent<CapsuleCollider>();
        // Standing height, read once from the collider as set in the scene.
        scale_default = col.height;
        masterScript ms = GetComponent<masterScript>();
        crouch = ms.getKeyCode_crouch();
        rb = GetComponent<Rigidbody>();
        notPlayer_mask = ms.getLayerMask_notPlayer();
        orientation = ms.getTransform_orientation();
    }
    private void Update()
    {
        if(Input.GetKeyDown(crouch) && PMMS.get_isGrounded())
        {
            toggleCrouch();
        }
        if(isCrouching && !PMMS.get_isGrounded())
        {
            toggleCrouch();
        }
        PMMS.set_isCrouching(isCrouching); //share crouch state with the move script
    }
    private void toggleCrouch()
    {
        if(isCrouching)
        {
            if(canStand())
            {
                isCrouching = false;
                // Stops the running setCrouch chain so only one transition writes col.height at a
                // time.
                StopAllCoroutines();
                elapsedTime = 0;
                StartCoroutine(setCrouch(col.height, scale_default));
            }
        }
        else
        {
            isCrouching = true;
            StopAllCoroutines();
            elapsedTime = 0;
            StartCoroutine(setCrouch(col.height, scale_crouch));
        }
    }

    /// <summary>
    /// Re-starts itself each frame until elapsedTime passes 1; with lerpRate 4 that takes about a
    /// quarter second.
    /// </summary>
    private System.Collections.IEnumerator setCrouch(float scale_start, float scale_end)
    {
        // Yielding first makes each height step run a frame after the previous one, so the step
        // follows Time.deltaTime.
        yield return new WaitForSeconds(0);
        elapsedTime += Time.deltaTime * lerpRate;
        col.height = Mathf.SmoothStep(scale_start, scale_end, elapsedTime);
        rb.AddForce(new Vector3(0, -5, 0));
        if (elapsedTime > 1)
        {
            col.height = scale_end;
            // Reset here and when a transition is replaced midway, so each one starts from 0.
            elapsedTime = 0;
        }
        else
        {
            StartCoroutine(setCrouch(scale_start, scale_end));
        }
    }
    private void OnDrawGizmos()
    {
        if (isCrouching)
        {
            Gizmos.DrawSphere(transform.position + sphereOffset, sphereRadius);
        }
    }
    public bool canStand()
    {
        // True only when the sphere at sphereOffset overlaps nothing on notPlayer_mask; standing
        // waits while it is blocked.
        return !Physics.CheckSphere(transform.position + sphereOffset, sphereRadius, notPlayer_mask);
    }
    /// <summary>
    /// Getters for the crouch state and the sliding settings tuned in the Inspector.
    /// </summary>
    public bool getIsCrouching() { return isCrouching; }
    public float getSpeed_sliding() { return moveSpeed_sliding; }
    public float getControl_slide() { return slideControl; }
    public float getDrag_sliding() { return drag_sliding; }
}
