/*
 * Stores movement state that the other player scripts read and write through get and set pairs.
 * Each frame it works out isGrounded with a downward raycast and copies the rigidbody velocity.
 * This class stores the wall-run, climb, dash and crouch flags but does not act on them. The
 * serialized fields let the inspector show the live state.
 */
using UnityEngine;

public class playerMoveMasterScript : MonoBehaviour
{
    [Header("master script")]
    [SerializeField] private masterScript MS;

    [Header("simple infrastructure")]
    [SerializeField] private Rigidbody rb;

    [Header("parameters")]
    [SerializeField] private float moveSpeed_default; //default stuff
    /// <summary>
    /// rigidbodyMoveScript multiplies this into its move speed while grounded and crouching, so a
    /// value of 0.5 halves the push force.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float moveSpeed_crouching; //when crouching
    /// <summary>
    /// rigidbodyMoveScript uses this as both drag and acceleration scale while crouching above 7
    /// units of horizontal speed.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float control_crouching; //when crouching

    [Header("main")]
    [SerializeField] private Vector3 velocity;
    [SerializeField] private Vector3 acceleration;

    [Header("boolean matrix")]
    [SerializeField] private bool isGrounded;

    [Space(10f)]
    [SerializeField] private bool canWallRun_left; //variables to determine if player can wallrun on left or right side
    [SerializeField] private bool canWallRun_right;
    [SerializeField] private bool is_wallRunningLeft; //determines if player is wallrunning left or right
    [SerializeField] private bool is_wallRunningRight;
    
    [Space(10f)]
    [SerializeField] private bool canClimb;
    [SerializeField] private bool isClimbing;

    [Space(10f)]
    [SerializeField] private bool canDash;
    
    [Space(10f)]
    [SerializeField] private bool isCrouching;

    //acc's

    //movespeed w/ default, when crouching
    public float get_moveSpeed_default() {
        return moveSpeed_default;
    }
    public float get_speedCrouching() {
        return moveSpeed_crouching;
    }
    public float get_controlCrouching() {
        return control_crouching;
    }

    public Vector3 get_acceleration() {
        return acceleration;
    }
    public void set_acceleration(Vector3 _vector) {
        acceleration = _vector;
    }
    public bool get_isGrounded() {
        return isGrounded;
    }
    public void set_isGrounded(bool _bool) {
        isGrounded = _bool;
    }
    public bool get_canWallRun_left() {
        return canWallRun_left;
    }
    public void set_canWallRun_left(bool _bool) {
        canWallRun_left = _bool;
    }
    public bool get_canWallRun_right(){
        return canWallRun_right;
    }
    public void set_canWallRun_right(bool _bool) {
        canWallRun_right = _bool;
    }
    public bool get_is_wallRunningLeft() {
        return is_wallRunningLeft;
    }
    public void set_is_wallRunningLeft(bool _bool) {
        is_wallRunningLeft = _bool;
    }
    public bool get_is_wallRunningRight() {
        return is_wallRunningRight;
    }
    public void set_is_wallRunningRight(bool _bool) {
        is_wallRunningRight = _bool;
    }
    public bool get_canClimb() {
        return canClimb;
    }
    public void set_canClimb(bool _bool) {
        canClimb = _bool;
    }
    public bool get_isClimbing() {
        return isClimbing;
    }
    public void set_isClimbing(bool _bool) {
        isClimbing = _bool;
    }
    public bool get_canDash() {
        return canDash;
    }
    public void set_canDash(bool _bool) {
        canDash = _bool;
    }
    public bool get_isCrouching() {
        return isCrouching;
    }
    public void set_isCrouching(bool _bool) {
        isCrouching = _bool;
    }
    //

    //main execution
    private void Update() {
        // Other scripts read this from their own Update, so whether they see this frame's value or
        // the last one depends on script execution order.
        isGrounded = isGrounded_(); //set isGrounded in update

        velocity = rb.velocity; //set velocity
    }

    //edited isGrounded calculation, clamps to floor slightly
    public bool isGrounded_() {
        RaycastHit hit; //penetrate layermask_notPlayer
        // The ray has infinite length and points down the local up axis from the transform
        // position, and it ignores layers outside the notPlayer mask.
        if (Physics.Raycast(transform.position, -transform.up, out hit, Mathf.Infinity, MS.getLayerMask_notPlayer())) {
            // The allowance grows on slopes. With a y scale of 2 on flat ground the cosine is 1,
            // so the buffer is 1/1 + 1 + 0.1 = 2.1. On a 60° slope the cosine is 0.5, so the
            // buffer is 1/0.5 + 1 + 0.1 = 3.1.
            float buffer = ((transform.localScale.y / 2) / (Mathf.Cos((Mathf.Deg2Rad * Vector3.Angle(hit.normal, transform.up)))) + (transform.localScale.y / 2) + 0.1f); //provides a buffer to guarantee isGrounded

            // The check is strict, so a hit exactly at the buffer distance counts as airborne.
            if (hit.distance < buffer) {
                return true;
            }

            return false;
        }

        // With no hit in the mask at any distance, the player counts as airborne.
        return false;
    }
    //
}
