/*
 * Each LateUpdate, copies camPos's position and orientation's rotation onto this object, so it
 * follows after Update-time movement.
 */
using UnityEngine;

public class cameraPosScript : MonoBehaviour
{
    [SerializeField] private Transform camPos;
    [SerializeField] private Transform orientation;

    private void LateUpdate()
    {
        transform.position = camPos.transform.position;
        transform.rotation = orientation.transform.rotation;
    }
}
