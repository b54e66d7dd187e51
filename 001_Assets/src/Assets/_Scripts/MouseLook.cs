using UnityEngine;

/// <summary>
/// Turns the FPS player: on the player root it turns left/right (deltaPos.x),
/// on its "GunCamera" it looks up/down (deltaPos.y).
/// The UI writes deltaPos from touches and keys each frame; it is used up once applied.
/// </summary>
public class MouseLook : MonoBehaviour
{
    public enum Axis
    {
        Yaw,
        Pitch,
    }

    public Axis axis = Axis.Yaw;
    public float sensitivity = 0.3f;   // degrees per unit of deltaPos
    public float minPitch = -60f;
    public float maxPitch = 60f;

    public Vector3 deltaPos = Vector3.zero;

    float pitch;

    void Start()
    {
        pitch = transform.localEulerAngles.x;
        if (pitch > 180f) pitch -= 360f;
    }

    void Update()
    {
        if (Axis.Yaw == axis)
        {
            transform.Rotate(0f, deltaPos.x * sensitivity, 0f, Space.World);
        }
        else
        {
            pitch = Mathf.Clamp(pitch - deltaPos.y * sensitivity, minPitch, maxPitch);
            Vector3 e = transform.localEulerAngles;
            transform.localEulerAngles = new Vector3(pitch, e.y, e.z);
        }
        deltaPos = Vector3.zero;
    }
}
