using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class advancedMovementScript_dash : MonoBehaviour
{
    private bool canDash = true;

    KeyCode dash;
    Transform orientation;

    [Header("parameters")]
    [SerializeField] private float dashForce; //determines the dash force
    [SerializeField] private float dashTime; //dash timer
    [SerializeField] private float cooldown; //dash cooldown

    //misc.
    private Rigidbody rb;
    private advancedMovementScript_crouch AMS_C;

    //execution
    private void Awake() {
        //access masterScript
        masterScript MS = GetComponent<masterScript>();
        dash = MS.getKeyCode_dash();

        AMS_C = GetComponent<advancedMovementScript_crouch>();

        orientation = MS.getTransform_orientation();
        rb = GetComponent<Rigidbody>();
    }

    private void Update() {
        // Dashing is blocked while crouching and while the cooldown coroutine has canDash false.
        if (canDash && Input.GetKeyDown(dash) && !AMS_C.getIsCrouching()) {
            StartCoroutine(freezeYVel()); //freeze Y velocity for dashTime
            StartCoroutine(cooldownTimer()); //dash & start cooldown timer
        }
    }

    private IEnumerator freezeYVel() {
        //freeze Y velocity for dashTime
        rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
        yield return new WaitForSeconds(dashTime);
        rb.constraints = RigidbodyConstraints.FreezeRotation;
    }

    private IEnumerator cooldownTimer() {
        // The impulse is applied once at the start; canDash stays false for cooldown seconds.
        rb.AddForce(orientation.transform.forward * dashForce, ForceMode.Impulse);
        canDash = false;

        yield return new WaitForSeconds(cooldown); //timer
        canDash = true; //revert canDash back so dashing works again
    }
}
