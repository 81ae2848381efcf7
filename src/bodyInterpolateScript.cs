/*
 * Copies lerpPos's world position onto this object every frame and leaves rotation unchanged.
 */
using UnityEngine;

public class bodyInterpolateScript : MonoBehaviour
{
    [SerializeField] private Transform lerpPos;
    private void Update()
    {
        transform.position = lerpPos.position;
    }
}
