/*
 * Floating pickup text that starts hidden. SetAtPosition places it with its forward axis pointing
 * away from the camera, sets the text and restarts the timer; Update then raises it and fades it
 * to transparent over FadeTime seconds before hiding it, ready for reuse.
 */
using UnityEngine;

public class PickupRewardTextHandler : MonoBehaviour
{
    public TextMesh SelfTextMesh;
    public float FloatSpeed = 0.5f;
    public float FadeTime = 3.0f;
    float TotalAliveTime = 0.0f;

    Color OrigColor;
    Color WantedColor;

    void Awake()
    {
        OrigColor = SelfTextMesh.color;
        WantedColor = OrigColor;
        WantedColor.a = 0.0f;
        gameObject.SetActive(false);
    }

    public void SetAtPosition(Vector3 Position, string LabelText)
    {
        TotalAliveTime = 0.0f;
        SelfTextMesh.color = OrigColor;
        transform.position = Position;
        transform.rotation = Quaternion.LookRotation(Position - CameraManager.Instance.MainCamera.transform.position);

        transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        SelfTextMesh.text = LabelText;
        gameObject.SetActive(true);
    }

    void Update ()
    {
        // Once faded, Update returns early until SetAtPosition resets the timer.
        if (TotalAliveTime >= FadeTime) { return; }

        TotalAliveTime += Time.deltaTime;
        // With FadeTime 3, alpha is halfway between the original and zero at 1.5 seconds.
        SelfTextMesh.color = Color.Lerp(OrigColor, WantedColor, Mathf.InverseLerp(0.0f, FadeTime, TotalAliveTime));
        transform.position += Vector3.up * FloatSpeed * Time.deltaTime;

        if(TotalAliveTime >= FadeTime)
        {
            gameObject.SetActive(false);
        }
    }
}
