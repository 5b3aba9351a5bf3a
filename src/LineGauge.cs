/*
 * Maps a value linearly onto the needle's local x. Start calls SetValue with needleStartPosition,
 * treated as a value. For example, with values 0 to 200 and positions 0 to 100, a value of 50
 * gives 0.25 and x = 25. Values outside the range are clamped first.
 */
using UnityEngine;

public class LineGauge : MonoBehaviour
{
    public float minValue = 0f;
    public float maxValue;
    public float minPosition = 0f;
    public float maxPosition;
    public float needleStartPosition = 0f;
    public Transform needle;
    public float value = 0;

    void Start()
    {
        SetValue(needleStartPosition);
    }

    public void SetValue(float value)
    {
        value = Mathf.Clamp(value, minValue, maxValue);
        float valuePct = (value - minValue) / (maxValue - minValue);
        float needlePosition = (maxPosition - minPosition) * valuePct + minPosition;
        needle.localPosition = new Vector3(needlePosition, needle.localPosition.y, needle.localPosition.z);
        this.value = value;
    }
}
