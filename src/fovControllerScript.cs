using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a rolling window of recent speed samples and derives the camera field of view from their
/// sum.
/// </summary>
public class fovControllerScript : MonoBehaviour
{
    [Header("infrastructure")]
    [SerializeField] private Rigidbody rb;

    [SerializeField] private float fov_Coeff;
    [Range(0, 1)]
    [SerializeField] private float fov_max_coeff;

    [Header("parameters")]
    [SerializeField] private int max_count;

    List<float> magnitude = new List<float>();

    private float default_fov;

    private void Awake()
    {
        // Clamped to at least 1 so the trimming loop below has a non-negative bound.
        if (max_count < 1)
        {
            max_count = 1;
        }
        default_fov = Camera.main.fieldOfView;
    }
    private void LateUpdate()
    {
        magnitude.Add(rb.velocity.magnitude);
        Debug.Log(magnitude.Count);
        // Trims to max_count - 1 samples, so at most max_count - 1 speeds are summed; with
        // max_count 1 the list is emptied and mag stays 0.
        while(magnitude.Count > max_count - 1)
        {
            magnitude.RemoveAt(0);
        }
        float mag = 0;
        foreach(float i in magnitude)
        {
            mag += i;
        }
        // The sum is divided by 10 whatever the window size, so it is an average only when 10
        // samples are kept.
        mag /= 10;
        // The upper bound is SmoothStep at 0.1 between default_fov and default_fov * (1 +
        // fov_max_coeff); with default_fov 60 and fov_max_coeff 0.5 it is about 61.7.
        Camera.main.fieldOfView = Mathf.Clamp(mag, default_fov, Mathf.SmoothStep(default_fov, default_fov * fov_max_coeff + default_fov, 0.1f));
    }
}
