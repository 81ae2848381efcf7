/*
 * Turns mouse movement into view rotation. Yaw goes straight onto orientation, while pitch is
 * clamped to plus or minus clampAngle and eased onto this object's local rotation. clampToWall
 * finds a horizontal direction along a wall and only draws it as a debug ray.
 */
using UnityEngine;

public class playerLookScript : MonoBehaviour
{
    [Header("parameters")]
    [SerializeField] private float mouseSensitivity;

    [SerializeField] private float clampAngle;

    [Range(0, 100)]
    [SerializeField] private float lerpRate_Look;

    [Header("transforms")]
    [SerializeField] private Transform orientation;

    [SerializeField] private Transform arrow;

    ////////////////////////////////////////////////////////////

    private Vector2 rotation = Vector2.zero;
    private void LateUpdate()
    {
        rotation.y += Input.GetAxis("Mouse X") * mouseSensitivity;
        rotation.x += -Input.GetAxis("Mouse Y") * mouseSensitivity;
        rotation.x = Mathf.Clamp(rotation.x, -clampAngle, clampAngle);

        orientation.transform.rotation = Quaternion.Euler(0, rotation.y, 0);
        // Quaternion.Lerp clamps its factor to 1; at deltaTime 0.016 and lerpRate_Look 50, each
        // frame closes 80% of the remaining gap.
        transform.localRotation = Quaternion.Lerp(Quaternion.Euler(transform.localEulerAngles.x, transform.localEulerAngles.y, transform.localEulerAngles.z), Quaternion.Euler(rotation.x, 0, 0), Time.deltaTime * lerpRate_Look);
    }

    public void clampToWall(Vector3 normal, string direction)
    {
        Vector3 clTarget = Vector3.Cross(orientation.transform.up, normal);
        // Up cross the normal runs along the wall; flipping it keeps the direction nearer to where
        // orientation faces.
        if((orientation.transform.forward - clTarget).magnitude > (orientation.transform.forward + clTarget).magnitude)
        {
            clTarget *= -1;
        }
        Debug.DrawRay(orientation.transform.position, clTarget.normalized * 10, Color.blue);

    }
}
