using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps a rolling window of recent speed samples and derives the camera field of view from their
/// average.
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
        // Clamped to at least 1 so the window always holds the newest sample to average.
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
        // Trims to the newest max_count samples.
        while(magnitude.Count > max_count)
        {
            magnitude.RemoveAt(0);
        }
        float mag = 0;
        foreach(float i in magnitude)
        {
            mag += i;
        }
        mag /= magnitude.Count;
        // The average speed times fov_Coeff, kept between default_fov and default_fov * (1 +
        // fov_max_coeff); with default_fov 60 and fov_max_coeff 0.5 the widest is 90.
        Camera.main.fieldOfView = Mathf.Clamp(mag * fov_Coeff, default_fov, default_fov * fov_max_coeff + default_fov);
    }
}
