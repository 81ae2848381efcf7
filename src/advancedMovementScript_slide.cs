/*
 * Empty component; noClipScript still switches its enabled flag along with the other movement
 * scripts.
 */
using UnityEngine;

public class advancedMovementScript_slide : MonoBehaviour
{
    private void Start()
    {
        
    }

    private void Update()
    {
        
    }
}
