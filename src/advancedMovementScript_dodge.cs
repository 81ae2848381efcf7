/*
 * Applies a sideways impulse when the alt key is held and left or right is pressed on that frame,
 * then blocks further dodges for cooldown seconds through a coroutine. Awake reads the key
 * bindings and the orientation transform from masterScript, and takes the Rigidbody from the same
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class advancedMovementScript_dodge : MonoBehaviour
{
    private bool canDodge = true;

    //alt and direction for dodge
    [Header("parameters")]
    [SerializeField] private float cooldown; //cooldown
    [SerializeField] private float dodgeForce; //strength band push
    private KeyCode alt;
    private KeyCode left;
    private KeyCode right;

    Transform orientation;

    Rigidbody rb;

    bool left_;
    bool right_;

    private void Awake() {
        masterScript MS = GetComponent<masterScript>();
        alt = MS.getKeyCode_alt();
        left = MS.getKeyCode_left();
        right = MS.getKeyCode_right();
        orientation = MS.getTransform_orientation();
        rb = GetComponent<Rigidbody>();
    }

    private void Update() {
        if (canDodge) {
            if (Input.GetKey(alt)) { //if pressed
                //if pressed direction
                if (Input.GetKeyDown(left)) { //left
                    // The coroutine clears canDodge at once, so a second press in the next frame
                    // is ignored until the cooldown ends.
                    StartCoroutine(cooldownTimer()); //cooldown
                    // The force is negative along the orientation's right axis, so the push goes
                    // to the left.
                    rb.AddForce(orientation.transform.right * -dodgeForce, ForceMode.Impulse); //apply force
                }
                else if (Input.GetKeyDown(right)) { //right
                    // This is tested only when left was not pressed on this frame, so pressing
                    // both keys at once dodges left.
                    StartCoroutine(cooldownTimer()); //cooldown
                    rb.AddForce(orientation.transform.right * dodgeForce, ForceMode.Impulse); //apply force
                }
            }
        }
    }

    private IEnumerator cooldownTimer() {
        canDodge = false;
        yield return new WaitForSeconds(cooldown);
        canDodge = true;
    }
}
