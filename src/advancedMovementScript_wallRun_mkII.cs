using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sticks the player to walls on the stickWalls layer while airborne, with a boost on contact,
/// reduced gravity for a time, and a jump kick that locks that side for a cooldown.
/// </summary>
public class advancedMovementScript_wallRun_mkII : MonoBehaviour
{
    [Header("parameters")]
    [SerializeField] private float raycastDist_offWall; //length of raycast
    [SerializeField] private float raycastDist_onWall; //in on wall state
    [SerializeField, Range(0f, 1f)] private float gravityScale_onWall; //scale that affects gravity whilst on wall
    private bool canWallRun_right = true;
    private bool canWallRun_left = true;

    [Header("layermasks")]
    [SerializeField] private LayerMask stickWalls; //stick layermask
    private LayerMask notPlayer_mask;

    [Header("times")]
    [SerializeField] private float cooldown_wallRunTimer; //cooldown in between wall running
    [SerializeField] private float canWallRunTime; //time you can wall run for
    private bool firstFrame = true; //for boosting effect
    private bool firstFrame_;

    [Header("boost")]
    [SerializeField, Range(1f, 10f)] private float boost_constant; //constant
    [SerializeField] private Vector2 boost_onWall; //modifier boost setting up
    [SerializeField] private Vector3 boost_offWall; //boost v in the air

    [Header("moving camera")]
    [SerializeField] private playerLookScript PLS;
    [SerializeField] private cameraControllerScript CCS;

    //main
    //basic key infrastructure
    private KeyCode jump;
    private Transform orientation;

    //services
    private float defaultMoveSpeed;
    private playerMoveMasterScript PMMS;
    private rigidbodyJumpScript RBJS;
    private float moveSpeed;

    //infrastructure
    private Rigidbody rb;

    //booleans
    private bool onWall; //determines whether on wall or in the air of the ground

    private Vector3 defaultGravity;
    private Coroutine gravityTimer;

    private void Awake() {
        masterScript MS = GetComponent<masterScript>();

        PMMS = GetComponent<playerMoveMasterScript>();
        RBJS = GetComponent< rigidbodyJumpScript>();
        jump = MS.getKeyCode_jump();
        rb = GetComponent<Rigidbody>();
        orientation = MS.getTransform_orientation();
        defaultMoveSpeed = PMMS.get_moveSpeed_default();

        // moveSpeed is never assigned before this, so it stays 0 here.
        moveSpeed *= boost_constant;

        // Physics.gravity is global, so its value at Awake is kept to restore after each wall run.
        defaultGravity = Physics.gravity;

        notPlayer_mask = MS.getLayerMask_notPlayer();
    }

    private void Update() {
        // Landing cancels every running coroutine, including side cooldowns and the gravity timer,
        // and restores both sides, jumping and gravity.
        if (PMMS.get_isGrounded()) { //isGrounded stop coroutine & set wallrun capability to true
            StopAllCoroutines();
            onWall = false;
            PMMS.set_is_wallRunningLeft(false);
            PMMS.set_is_wallRunningRight(false);
            canWallRun_left = true;
            canWallRun_right = true;
            RBJS.enabled = true;
            firstFrame = true;
            Physics.gravity = defaultGravity;
        } else {
            RaycastHit hit;
            // Once stuck, the longer raycastDist_onWall is used so the player stays attached until
            // the wall is lost.
            if (onWall) { //if onWall & against wall
                firstFrame_ = true;

                //raycast degree
                if (canWallRun_right && Physics.Raycast(transform.position, orientation.transform.right, out hit, raycastDist_onWall, stickWalls)) {
                    stick(hit.normal, "right");
                } else if (canWallRun_left && Physics.Raycast(transform.position, -orientation.transform.right, out hit, raycastDist_onWall, stickWalls)) {
                    stick(hit.normal, "left");
                } else onWall = false;
            } else { //if not onWall
                //travelling to left & right
                
                //right
                if (canWallRun_right && Physics.Raycast(transform.position, orientation.transform.right, out hit, raycastDist_offWall, stickWalls)) {
                    PMMS.set_is_wallRunningLeft(false);
                    PMMS.set_is_wallRunningRight(true);

                    stick(hit.normal, "right");
                } 
                //left
                else if (canWallRun_left && Physics.Raycast(transform.position, -orientation.transform.right, out hit, raycastDist_offWall, stickWalls)) {
                    PMMS.set_is_wallRunningLeft(true);
                    PMMS.set_is_wallRunningRight(false);

                    stick(hit.normal, "left");
                }
                //else refresh
                else {
                    PMMS.set_is_wallRunningLeft(false);
                    PMMS.set_is_wallRunningRight(false);
                    RBJS.enabled = true;

                    firstFrame = true;

                    Physics.gravity = defaultGravity;
                }
            }
        }
    }

    /// <summary>
    /// Called every frame while on a wall; direction is compared as the strings "left" and "right".
    /// </summary>
    private void stick(Vector3 normal, string direction) {
        Debug.DrawRay(transform.position, normal.normalized * 10, Color.green);

        onWall = true;

        //edit playerJump states
        RBJS.resetJumps(1);
        // Normal jumping is disabled on the wall so the jump key only triggers kick; one jump is
        // kept back for after leaving.
        RBJS.enabled = false;

        //first frame
        if (firstFrame) {
            //send in whichever direction normal and orientation are relative
            if (rb.velocity.y < 0) {
                rb.AddForce(orientation.transform.up * 3f, ForceMode.Impulse);
            }

            rb.AddForce((orientation.transform.up * boost_onWall.y) + (orientation.transform.forward * boost_onWall.x), ForceMode.Impulse); //boost

            // Stops the running timer, so an earlier wall's timer cannot restore gravity during this
            // run.
            if (gravityTimer != null) StopCoroutine(gravityTimer);
            gravityTimer = StartCoroutine(gravity_timer());

            // Sticking to one side re-enables the other, allowing wall-to-wall chains even during
            // that side's cooldown.
            if (direction == "left") canWallRun_right = true; else canWallRun_left = true; //opposite wall controller

            PMMS.set_canClimb(false);
            GetComponent<advancedMovementScript_climb>().setCanClimb(false); //climb keeps its own state

            firstFrame = false;
        }

        //kicks
        if (Input.GetKey(jump)) {
            kick(normal, direction);
        }

        //prevents moving up wall rendering the normal usefull
        rb.velocity = Vector3.ProjectOnPlane(rb.velocity, normal);

        //camera movement
        PLS.clampToWall(normal, direction);
    }

    //off wall kick
    private void kick(Vector3 normal, string direction) {
        // Jump is read with GetKey, so holding it kicks and starts a new cooldown on every frame
        // the player is still stuck.
        StartCoroutine(cooldown_wallRun(direction)); //cooldown

        //velocity cancel
        if (rb.velocity.y < 0) {
            rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
        }

        // x pushes along the view, like the other boosts; z pushes away along the wall normal.
        rb.AddForce((orientation.transform.forward * boost_offWall.x) + (orientation.transform.up * boost_offWall.y) + (normal * boost_offWall.z), ForceMode.Impulse); //add boost
    }

    //timer determines whether you can wallrun on a side w/ limit of canWallRunTime
    private IEnumerator cooldown_wallRun(string direction) {
        //change walkrun states
        if (direction == "left") canWallRun_left = false; else canWallRun_right = false;

        yield return new WaitForSeconds(cooldown_wallRunTimer);

        //reset walkrun states
        if (direction == "left") canWallRun_left = true; else canWallRun_right = true;
    }

    private IEnumerator gravity_timer() {
        // Scales the global gravity, so every Rigidbody in the scene is affected until it is
        // restored.
        Physics.gravity *= gravityScale_onWall;
        yield return new WaitForSeconds(canWallRunTime);
        Physics.gravity = defaultGravity;
    }
}
