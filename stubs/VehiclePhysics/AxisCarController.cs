// Stand-in for the bought car-physics asset: the driver's input (AxisCarController).
// Only the members the game's scripts use. The game drives it through the overrides; each fixed
// step the wanted throttle goes to the Drivetrain, eased over throttleTime seconds when
// smoothInput is on. The Drivetrain reads the brake and clutch.
using UnityEngine;

public class AxisCarController : MonoBehaviour
{
    public float throttleOverride;
    public bool fullThrottleOverride;
    public bool brakeOverride;
    public bool clutchDisengaged;
    public float minThrottle;
    public float throttleTime = 0.1f;   // s from closed to full throttle with smoothInput
    public bool smoothInput;

    void FixedUpdate()
    {
        Drivetrain drivetrain = GetComponent<Drivetrain>();
        if (drivetrain == null) return;
        float wanted = Mathf.Max(Mathf.Clamp01(fullThrottleOverride ? 1f : throttleOverride), minThrottle);
        float eased = Mathf.MoveTowards(drivetrain.throttle, wanted, Time.deltaTime / throttleTime);
        drivetrain.throttle = smoothInput && throttleTime > 0f ? Mathf.Max(eased, minThrottle) : wanted;
    }
}
