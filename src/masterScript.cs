/*
 * Holds the player's key bindings, orientation transform and non-player layer mask as
 * Inspector-set values. Sibling scripts, such as the climb and crouch ones, fetch these with
 * GetComponent in their own Awake. Its Awake locks the cursor to the centre of the screen and
 * hides it.
 */
using UnityEngine;

public class masterScript : MonoBehaviour
{
    [Header("lateral movement")]
    [SerializeField] private KeyCode forward;
    [SerializeField] private KeyCode backward;
    [SerializeField] private KeyCode right;
    [SerializeField] private KeyCode left;

    [Header("advanced movement")]
    [SerializeField] private KeyCode alt;
    [SerializeField] private KeyCode jump;
    [SerializeField] private KeyCode dash;
    [SerializeField] private KeyCode crouch;

    [Header("transforms")]
    [SerializeField] private Transform orientation;

    [Header("infrastructure")]
    [SerializeField] private LayerMask notPlayer_mask;

    private void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public KeyCode getKeyCode_forward() { return forward; }

    public KeyCode getKeyCode_backward() { return backward; }

    public KeyCode getKeyCode_right() { return right; }

    public KeyCode getKeyCode_left() { return left; }

    public KeyCode getKeyCode_alt() { return alt; }

    public KeyCode getKeyCode_jump() { return jump; }

    public KeyCode getKeyCode_dash() { return dash; }

    public KeyCode getKeyCode_crouch() { return crouch; }

    public Transform getTransform_orientation() { return orientation; }

    /// <summary>
    /// LayerMask is a struct, so callers get a copy of the value as it was when read.
    /// </summary>
    public LayerMask getLayerMask_notPlayer() { return notPlayer_mask; }
}
