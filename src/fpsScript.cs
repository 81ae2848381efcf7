/*
 * Stores 1 / deltaTime, truncated, in an Inspector-visible field; a 0.016 s frame shows 62.
 */
using UnityEngine;

public class fpsScript : MonoBehaviour
{
    [SerializeField] private int fps;
    private void Update()
    {
        fps = (int)(1 / Time.deltaTime);
    }
}
