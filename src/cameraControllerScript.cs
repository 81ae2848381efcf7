/*
 * Rolls the camera holder and shifts the camera sideways during wall runs. curr_offset moves
 * toward +1 on a left wall run and toward -1 on a right one at lerpRate per second, and otherwise
 * eases back to 0. Its sign picks the side and its size feeds SmoothStep, so with lerpRate 4 full
 * tilt takes a quarter second. At 0 the holder is level and the camera sits at the local position
 * it had in Awake.
 */
using UnityEngine;

public class cameraControllerScript : MonoBehaviour
{
    [Header("wallrun")]
    [SerializeField] private float lerpRate;

    [SerializeField] private Vector3 offset_pos;

    [SerializeField] private float offset_rot;

    [Header("scripts")]
    [SerializeField] private playerMoveMasterScript PMMS;

    [Header("transforms")]
    [SerializeField] private Transform holder;

    [SerializeField] private Transform cam;

    ////////////////////////////////////////////////////////////

    private Vector3 default_pos;

    private float curr_offset;

    private void Awake()
    {
        default_pos = cam.transform.localPosition;
    }

    private void LateUpdate()
    {
        if(PMMS.get_is_wallRunningLeft())
        {
            curr_offset += Time.deltaTime * lerpRate;
        }
        else if(PMMS.get_is_wallRunningRight())
        {
            curr_offset -= Time.deltaTime * lerpRate;
        }
        else if(curr_offset > 0)
        {
            curr_offset -= Time.deltaTime * lerpRate;
            // Snaps to 0 instead of overshooting, which would flip the tilt to the other side.
            if(curr_offset < 0)
            {
                curr_offset = 0;
            }
        }
        else if(curr_offset < 0)
        {
            curr_offset += Time.deltaTime * lerpRate;
            if (curr_offset > 0)
            {
                curr_offset = 0;
            }
        }
        curr_offset = Mathf.Clamp(curr_offset, -1, 1);
        if (curr_offset > 0)
        {
            holder.transform.localRotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, -offset_rot, curr_offset));
            cam.transform.localPosition = new Vector3(Mathf.SmoothStep(default_pos.x, offset_pos.x, curr_offset), Mathf.SmoothStep(default_pos.y, offset_pos.y, curr_offset), default_pos.z);
        }
        else if (curr_offset < 0)
        {
            holder.transform.localRotation = Quaternion.Euler(0, 0, Mathf.SmoothStep(0, offset_rot, -curr_offset));
            // Mirrors the left case: the roll and the x offset change sign, and the height offset
            // stays the same.
            cam.transform.localPosition = new Vector3(Mathf.SmoothStep(default_pos.x, -offset_pos.x, -curr_offset), Mathf.SmoothStep(default_pos.y, offset_pos.y, -curr_offset), default_pos.z);
        }
        else
        {
            holder.transform.localRotation = Quaternion.Euler(0, 0, 0);
            cam.transform.localPosition = default_pos;
        }
    }
}
