using UnityEngine;

public class rigidbodyJumpScript : MonoBehaviour
{
    KeyCode jump;

    [Header("parameters")]
    [SerializeField] private float jumpForce; //amount d force
    [SerializeField] private int numOfJumps;
    private int storedJumps;

    //main stuff
    private Rigidbody rb;
    private playerMoveMasterScript PMMS;

    //execution
    private void Awake() {
        masterScript MS = GetComponent<masterScript>(); //access masterScript
        jump = MS.getKeyCode_jump(); //jump

        rb = GetComponent<Rigidbody>(); //obtain Rigidbody locally

        PMMS = GetComponent<playerMoveMasterScript>();
    }

    private void Update() {
        if (Input.GetKeyDown(jump)) {
            // Touching ground refills the jump count before it is checked, so the first jump off
            // the ground is always available.
            if (PMMS.get_isGrounded()) storedJumps = numOfJumps;

            if (storedJumps > 0) { //ensures player doesnt overjump

                // A falling body has its downward speed cleared so every air jump gets the full
                // impulse instead of being eaten by the fall.
                if (rb.velocity.y < 0) {
                    rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                }
                
                rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse); //add jump
                
                storedJumps--;
            } 
        }
    }

    //public methods
    //reset jumps w/ offset
    public void resetJumps(int offset) {
        // With offset 1 and numOfJumps 3, storedJumps becomes 2; a negative result just means no
        // jumps until refilled.
        storedJumps = numOfJumps - offset;
    }

    //reset jumps w/o offset
    public void resetJumps() {
        storedJumps = numOfJumps;
    }
}
