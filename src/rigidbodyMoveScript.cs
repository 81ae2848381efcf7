using UnityEngine;

/// <summary>
/// Applies walking force each physics step, with drag and force scaled by ground, crouch or air
/// state.
/// </summary>
public class rigidbodyMoveScript : MonoBehaviour
{
    [Header("parameters")]
    [SerializeField, Range(0f, 1f)] private float airControl; //how much you can control yourself in air
    private float moveSpeed; //reference to playerMoveMaster script's move speed

    [Header("physics")]
    [SerializeField] private float gravityMultiplier;

    [Header("drag")]
    [SerializeField] private float drag_grounded; //drag applied when on ground
    [SerializeField] private float drag_air; //drag applied when in the air

    [Header("infrastructure")]
    [SerializeField] private Transform orientation; //forward right left back references
    private LayerMask notPlayer_mask; //so that isGrounded does not recognize character as floor

    //keycodes
    private KeyCode forward;
    private KeyCode backward;
    private KeyCode right;
    private KeyCode left;

    //main stuff
    private Rigidbody rb;
    private playerMoveMasterScript PMMS;

    //execution
    private void Awake() {
        masterScript MS = GetComponent<masterScript>(); //access masterScript
        forward = MS.getKeyCode_forward();
        backward = MS.getKeyCode_backward();
        right = MS.getKeyCode_right();
        left = MS.getKeyCode_left();

        PMMS = GetComponent<playerMoveMasterScript>();

        rb = GetComponent<Rigidbody>(); //get local Rigidbody

        notPlayer_mask = MS.getLayerMask_notPlayer();

        moveSpeed = PMMS.get_moveSpeed_default();
    }

    public void FixedUpdate() {
        bool isGrounded = PMMS.get_isGrounded();

        Vector3 acceleration = getAcceleration(); //get axis of our movement
        // Input x is mapped to orientation forward and z to orientation right, so the stored
        // acceleration axes are not world axes.
        acceleration = (orientation.transform.forward * acceleration.x) + (orientation.transform.right * acceleration.z); //relative vector3

        //for slope moving
        RaycastHit hit;
        // The ray always runs; only the non-short-circuit & with isGrounded decides whether the
        // force is projected onto the slope.
        if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity, notPlayer_mask) & isGrounded) {
            // Projecting onto the ground normal keeps the push along the slope instead of into it
            // or off it.
            acceleration = Vector3.ProjectOnPlane(acceleration, hit.normal);
        }

        //drag & movespeed when crouched, default, and in the air
        //ground movement
        if (isGrounded && !PMMS.get_isCrouching()) {
            rb.drag = drag_grounded;
        } 
        //crouching
        else if (isGrounded && PMMS.get_isCrouching()) {
            moveSpeed *= PMMS.get_speedCrouching();
            // 7 is a fixed horizontal speed threshold; below it crouching uses ground drag and
            // full acceleration.
            if (new Vector3(rb.velocity.x, 0, rb.velocity.z).magnitude > 7f) {
                rb.drag = PMMS.get_controlCrouching(); //dumps onto velocity thus increasing linear deceleration rather than dividing value and producing a net 0
                acceleration *= PMMS.get_controlCrouching();
            } else {
                rb.drag = drag_grounded;
            }
        }
        //air movement
        else {
            rb.drag = drag_air;

            // Air force is scaled down by airControl in 0..1, while drag_air replaces ground drag.
            acceleration *= airControl; //acceleration mult by controls in air
        }

        // Only a falling body gets the extra gravity, so with gravityMultiplier 2 it falls with twice
        // gravity.
        if (rb.velocity.y < 0) rb.AddForce(Physics.gravity * (gravityMultiplier - 1), ForceMode.Acceleration);

        rb.AddForce(acceleration * moveSpeed, ForceMode.Force); //apply force

        // The crouch multiply above is applied to moveSpeed itself, so it must be restored every
        // step or it would compound.
        moveSpeed = PMMS.get_moveSpeed_default(); //reset speed in case (for example) player is in the air and crouch force stops being in effect
    }

    //get input from preset keycodes
    public Vector3 getAcceleration() {
        Vector3 acceleration = new Vector3(0, 0, 0);

        //for directional movement
        if (Input.GetKey(forward)) {
            acceleration += new Vector3(1, 0, 0);
        } 
        if (Input.GetKey(backward)) {
            acceleration += new Vector3(-1, 0, 0);
        }
        if (Input.GetKey(right)) {
            acceleration += new Vector3(0, 0, 1);
        }
        if (Input.GetKey(left)) {
            acceleration += new Vector3(0, 0, -1);
        }

        // Diagonal input such as (1,0,1) becomes about (0.707,0,0.707), so diagonals are no
        // faster; no keys gives zero.
        acceleration = acceleration.normalized; //converts vector3 to magnitude of exactly 1

        PMMS.set_acceleration(acceleration);

        return acceleration;
    }

    //get methods
    public Vector3 getVelocity() {
        return rb.velocity;
    }

    public float getMoveSpeed() {
        return moveSpeed;
    }
}
