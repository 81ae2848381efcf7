using UnityEngine;
using TMPro;

/// <summary>
/// On-screen readout of Rigidbody speed and frame rate.
/// </summary>
public class velocityTextScript : MonoBehaviour
{
    [SerializeField] private rigidbodyMoveScript RBMS;
    
    TextMeshProUGUI text;

    //execution
    private void Awake() {
        text = GetComponent<TextMeshProUGUI>();
    }
    private void Update() {
        
        //this needs to be called in update
        float textValue = RBMS.getVelocity().magnitude;

        //truncates velocity to 2dp
        textValue *= 100;
        // Casting truncates toward zero, so 12.349 becomes 12.34, not 12.35.
        textValue = (int)textValue;
        textValue /= 100;

        // FPS is taken from a single frame's deltaTime, so 0.016 s shows 62.
        text.text = "speed:\n" + textValue.ToString() + " MPS\nFPS: " + ((int)(1.0f / Time.deltaTime)).ToString();
    }
}
