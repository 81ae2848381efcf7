/*
 * Pushes an airborne player upward while forward rays find a wall, for a limited time per climb.
 * LateUpdate casts the rays only when the player is not grounded and canClimb is set. The first
 * hit starts climbTimer, which clears canClimb after climbTime and so ends the climb. A grounded
 * frame stops the timer and sets canClimb again, and every frame ends by pushing isClimbing and
 * canClimb into playerMoveMasterScript.
 */
using UnityEngine;

public class advancedMovementScript_climb : MonoBehaviour
{
    [Header("parameters")]
    [SerializeField] private float vaultForce;

    [SerializeField] private int resolution;

    [SerializeField] private float raycastDist;

    [SerializeField] private float climbTime;

    [Header("range")]
    [SerializeField] private float range_lower;
    [SerializeField] private float range_upper;

    private bool canClimb;

    private bool isClimbing;

    private playerMoveMasterScript PMMS;

    private Transform orientation;

    private LayerMask notPlayer_mask;

    private Rigidbody rb;

    private KeyCode alt;

    private void Awake()
    {
        masterScript ms = GetComponent<masterScript>();
        PMMS = GetComponent<playerMoveMasterScript>();
        orientation = ms.getTransform_orientation();
        notPlayer_mask = ms.getLayerMask_notPlayer();
        rb = GetComponent<Rigidbody>();
        alt = ms.getKeyCode_alt();
    }
    private void LateUpdate()
    {

        if (!PMMS.get_isGrounded() && canClimb)
        {
            if (canClimb)
            {
                bool isAnyRays = false;
                // Casts resolution + 1 rays in even steps from range_lower up to range_lower +
                // range_upper above the position; with 0.5, 1 and 4 the offsets are 0.5, 0.75, 1,
                // 1.25 and 1.5. resolution must be above zero, since the step divides by it.
                for (int i = 0; i <= resolution; i++)
                {
                    Vector3 range = new Vector3(0, range_upper / resolution * i + range_lower, 0);

                    if (Physics.Raycast(transform.position + range, orientation.transform.forward, raycastDist, notPlayer_mask) &&
                        canClimb)
                    {
                        Debug.DrawRay(transform.position + range, orientation.transform.forward * raycastDist, Color.green);
                        isAnyRays = true;
                        // Only the first hit of a climb starts climbTimer; isClimbing stays true
                        // while hits continue, so the timer is not restarted.
                        if (!isClimbing)
                        {
                            isClimbing = true;
                            StartCoroutine(climbTimer());
                        }
                    }
                    else
                    {
                        Debug.DrawRay(transform.position + range, orientation.transform.forward * raycastDist, Color.red);
                    }
                }
                if (isAnyRays)
                {
                    // Applied each frame any ray hits; a frame with no hits clears isClimbing, so
                    // the next hit starts a new timer while canClimb lasts.
                    rb.AddForce(new Vector3(0, vaultForce * Time.deltaTime, 0));
                }
                else
                {
                    isClimbing = false;
                }
            }
        }
        else
        {
            isClimbing = false;
        }

        
        // Runs after the climb check, so a grounded frame always ends with canClimb true and no
        // timer running.
        if(PMMS.get_isGrounded())
        {
            StopAllCoroutines();
            canClimb = true;
        }
        

        PMMS.set_isClimbing(isClimbing);
        PMMS.set_canClimb(canClimb);
    }
    private System.Collections.IEnumerator climbTimer()
    {
        canClimb = true;
        yield return new WaitForSeconds(climbTime);
        canClimb = false;
    }
    public void setCanClimb(bool canClimb) { this.canClimb = canClimb; }
}
