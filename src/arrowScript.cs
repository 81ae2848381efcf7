/*
 * Each frame, places this object one unit from its parent along the rigidbody's direction of
 * travel and turns it to face that way.
 */
using UnityEngine;

public class arrowScript : MonoBehaviour
{
    [SerializeField] private Rigidbody rb;

    private void LateUpdate()
    {
        Vector3 vel = rb.velocity.normalized;
        transform.position = transform.parent.position + vel;
        if (vel != Vector3.zero)
        {
            transform.rotation = Quaternion.LookRotation(vel);
        }
    }
}
