/*
 * Debug free-fly mode toggled by debugKey. Turning it on disables the listed movement scripts and
 * freezes the rigidbody, so Update can move the transform directly along orientation's axes at
 * moveSpeed_standard, or at moveSpeed_fast while speedUp is held. Turning it off re-enables them
 * and leaves only rotation frozen. Outside that mode too, holding R puts the object named player
 * back at its local origin with zero velocity every frame.
 */
using UnityEngine;

public class noClipScript : MonoBehaviour
{
    [Header("scripts")]
    [SerializeField] private rigidbodyMoveScript RBMS;

    [SerializeField] private rigidbodyJumpScript RBJS;

    [SerializeField] private advancedMovementScript_dash AMS_Da;

    [SerializeField] private advancedMovementScript_wallRun_mkII AMS_WR;

    [SerializeField] private advancedMovementScript_dodge AMS_Do;

    [SerializeField] private advancedMovementScript_climb AMS_Cl;

    [SerializeField] private advancedMovementScript_crouch AMS_Cr;

    [SerializeField] private advancedMovementScript_slide AMS_S;

    [Header("other")]
    [SerializeField] private Rigidbody rb;

    [SerializeField] private Transform orientation;

    [Header("keybinds")]
    [SerializeField] private KeyCode debugKey;

    [SerializeField] private KeyCode forward;
    [SerializeField] private KeyCode backward;
    [SerializeField] private KeyCode right;
    [SerializeField] private KeyCode left;

    [SerializeField] private KeyCode up;
    [SerializeField] private KeyCode down;
    [SerializeField] private KeyCode speedUp;

    [Header("parameters")]
    [SerializeField] private float moveSpeed_standard;
    [SerializeField] private float moveSpeed_fast;

    ////////////////////////////////////////////////////////////

    private bool isClipping;

    private void Update()
    {
        if (Input.GetKeyDown(debugKey))
        {
            if (isClipping)
            {
                isClipping = false;

                RBMS.enabled = true;
                RBJS.enabled = true;
                AMS_Da.enabled = true;
                AMS_WR.enabled = true;
                AMS_Do.enabled = true;
                AMS_Cl.enabled = true;
                AMS_Cr.enabled = true;
                AMS_S.enabled = true;

                // Restores only FreezeRotation, so position is left to physics again.
                rb.constraints = RigidbodyConstraints.FreezeRotation;
            }
            else
            {
                isClipping = true;

                RBMS.enabled = false;
                RBJS.enabled = false;
                AMS_Da.enabled = false;
                AMS_WR.enabled = false;
                AMS_Do.enabled = false;
                AMS_Cl.enabled = false;
                AMS_Cr.enabled = false;
                AMS_S.enabled = false;

                // FreezeAll keeps the physics step from moving or turning the body while the
                // transform is moved by hand.
                rb.constraints = RigidbodyConstraints.FreezeAll;
            }
        }
        if (Input.GetKey(KeyCode.R))
        {
            // GameObject.Find searches the scene by name on each call, here twice per frame while
            // R is held.
            GameObject.Find("player").transform.localPosition = new Vector3(0, 0, 0);
            GameObject.Find("player").transform.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
        }
        if (isClipping)
        {
            float moveSpeed;
            if (Input.GetKey(speedUp))
            {
                moveSpeed = moveSpeed_fast;
            }
            else
            {
                moveSpeed = moveSpeed_standard;
            }
            // Input axes map onto orientation's right, up and forward; getAcceleration is called
            // three times but gives the same result within a frame.
            Vector3 move = (getAcceleration().x * orientation.transform.right) + (getAcceleration().y * orientation.transform.up) + (getAcceleration().z * orientation.transform.forward);
            // Scaled by deltaTime, so the speed is in units per second whatever the frame rate.
            transform.position += move * moveSpeed * Time.deltaTime;
        }
    }
    private Vector3 getAcceleration()
    {
        Vector3 direction = new Vector3(0, 0, 0);
        if (Input.GetKey(forward))
        {
            direction += new Vector3(0, 0, 1);
        }
        if (Input.GetKey(backward))
        {
            direction += new Vector3(0, 0, -1);
        }
        if (Input.GetKey(right))
        {
            direction += new Vector3(1, 0, 0);
        }
        if (Input.GetKey(left))
        {
            direction += new Vector3(-1, 0, 0);
        }
        if (Input.GetKey(up))
        {
            direction += new Vector3(0, 1, 0);
        }
        if (Input.GetKey(down))
        {
            direction += new Vector3(0, -1, 0);
        }
        // Normalized so diagonals are no faster: forward plus right gives about (0.71, 0, 0.71).
        // Opposite keys cancel to zero, which stays zero.
        return direction.normalized;
    }
}
