// Stand-in for the bought car-physics asset: the engine, clutch and gearbox (Drivetrain).
// Only the members the game's scripts use, with a plain straight-line model:
// - clutch disengaged, neutral, or the car held on rollers (position Z frozen): the engine revs
//   freely, rising with throttle and falling to idle without it;
// - in gear: rpm follows the driven wheels through gear * final ratio (a slipping clutch lets it
//   fall there gradually), the power curve at that rpm pushes the car through its Rigidbody,
//   less the driveline's losses, scaled by (1 - spinLoss) and capped by the rear tyres' grip; the excess spins the tyres;
// - the air drags a moving car back with the square of its speed.
// Above maxRPM the limiter cuts the fuel for revLimiterTime, so rpm passes maxRPM slightly.
using UnityEngine;

public class Drivetrain : MonoBehaviour
{
    const float IdleRPM = 900f, RevUp = 5000f, RevDown = 2500f; // free revving, rpm per second
    const float ClutchSlip = 3000f;     // rpm per second the engine may fall towards the wheels
    const float EngineInertia = 0.2f;   // kg m^2
    const float EngineBraking = 0.1f;   // share of maxTorque holding back without throttle
    const float BrakeDecel = 15f;       // m/s^2
    const float AirDrag = 0.5f;         // N per (m/s)^2: half the air density times drag area
    const float Efficiency = 0.85f;     // share of the crank's torque that reaches the tyres
    const float SpinDecay = 30f;        // m/s^2 the tyres stop spinning when not driven
    const float Watt = 745.7f;          // per hp
    const float ToRPM = 60f / (2f * Mathf.PI);

    public int gear = 1; // 0 reverse, 1 neutral, 2.. first gear upward
    public float[] gearRatios = { -2.9f, 0f, 2.97f, 2.07f, 1.43f, 1f, 0.84f, 0.56f };
    public float finalDriveRatio = 4.1f;
    public float maxRPM = 7000f;
    public float revLimiterTime = 0.1f;
    public float rpm;
    public float throttle;          // 0..1, set by AxisCarController
    public float velo;              // forward speed, m/s
    public float wheelTireVelo;     // tread speed of the driven wheels, m/s
    public float spinLoss;          // share of drive lost, set by the game
    public float maxPower = 400f;   // hp, used when no power curve is given
    public float maxTorque = 400f;  // N m at the crank, bounds the drive at low speed
    public float maxPowerCache;
    public bool useManualRPM;
    public float manualRPM;
    public bool isNetworkedCar;     // moved by the network: no physics here
    // The game's own power curve (its PowerCalculation class, which this library cannot name):
    // GetPower(rpm) gives twice the horsepower.
    public dynamic PowerCalculation;

    Wheel[] driven;
    float spin, cutUntil;

    public Wheel[] poweredWheels
    {
        get
        {
            if (driven == null || driven.Length == 0)
            {
                Axles axles = GetComponent<Axles>();
                driven = axles != null ? axles.rearAxle.wheels : new Wheel[0];
            }
            return driven;
        }
    }

    float Horsepower(float atRPM)
    {
        object curve = PowerCalculation;
        if (curve != null) return (float)PowerCalculation.GetPower(atRPM) / 2f;
        return maxPower * Mathf.Clamp01(atRPM / (0.85f * maxRPM));
    }

    void FixedUpdate()
    {
        if (isNetworkedCar) return;
        float dt = Time.deltaTime;
        AxisCarController input = GetComponent<AxisCarController>();
        Rigidbody body = GetComponent<Rigidbody>();
        Wheel[] wheels = poweredWheels;
        float radius = wheels.Length > 0 ? wheels[0].radius : 0.33f;
        float grip = 0f, inertia = 0f;
        foreach (Wheel w in wheels) { grip += w.forwardGripFactor; inertia += w.rotationalInertia; }

        float mass = body != null ? body.mass : 1f;
        velo = body != null ? Vector3.Dot(body.velocity, transform.forward) : 0f;
        bool onRollers = body == null || (body.constraints & RigidbodyConstraints.FreezePositionZ) != 0;
        float ratio = gear >= 0 && gear < gearRatios.Length ? gearRatios[gear] * finalDriveRatio : 0f;
        bool clutchIn = input == null || !input.clutchDisengaged;

        if (rpm > maxRPM && Time.time >= cutUntil) cutUntil = Time.time + revLimiterTime;
        float fuel = rpm > maxRPM || Time.time < cutUntil ? 0f : throttle;
        float accel = 0f; // along transform.forward, m/s^2

        if (!clutchIn || ratio == 0f || onRollers)
        {
            rpm = Mathf.Max(IdleRPM, rpm + (fuel * RevUp - (1f - fuel) * RevDown) * dt);
            if (useManualRPM) rpm = manualRPM;
            spin = Mathf.MoveTowards(spin, 0f, SpinDecay * dt);
            wheelTireVelo = onRollers && clutchIn && ratio != 0f ? rpm / ToRPM / Mathf.Abs(ratio) * radius : velo + spin;
        }
        else
        {
            float dir = Mathf.Sign(ratio), k = Mathf.Abs(ratio);
            float tread = velo * dir + spin;
            rpm = Mathf.Max(Mathf.Abs(tread) / radius * k * ToRPM, rpm - ClutchSlip * dt, IdleRPM);
            if (useManualRPM) rpm = manualRPM;
            float torque = Mathf.Min(Horsepower(rpm) * Watt / (Mathf.Max(rpm, IdleRPM) / ToRPM), maxTorque) * fuel;
            float hold = (1f - fuel) * EngineBraking * maxTorque * Mathf.Clamp01(tread);
            float drive = (torque * Efficiency - hold) * k / radius * (1f - spinLoss);
            float gripForce = mass * -Physics.gravity.y * 0.25f * grip;
            float wheelMass = (inertia + EngineInertia * k * k) / (radius * radius);
            float push = drive * mass / (mass + wheelMass);
            if (spin <= 0f && Mathf.Abs(push) <= gripForce)
            {
                spin = 0f;
            }
            else
            {
                push = Mathf.Clamp(drive, -gripForce, gripForce);
                spin = Mathf.Max(0f, spin + ((drive - gripForce) / wheelMass - gripForce / mass) * dt);
            }
            accel = dir * push / mass;
            wheelTireVelo = (velo * dir + spin) * dir;
        }

        if (!onRollers) accel -= AirDrag * velo * Mathf.Abs(velo) / mass;   // the air holds the car back
        if (input != null && input.brakeOverride)
        {
            accel += Mathf.Clamp(-velo / dt - accel, -BrakeDecel, BrakeDecel);
            spin = 0f;
            wheelTireVelo = velo;
        }
        if (body != null)
        {
            if (body.velocity.y < 0f) body.velocity = new Vector3(body.velocity.x, 0f, body.velocity.z); // the road holds it up
            body.AddForce(transform.forward * accel, ForceMode.Acceleration);
        }

        Axles axles = GetComponent<Axles>();
        if (axles != null)
            foreach (Wheel w in axles.allWheels) w.angularVelocity = velo / w.radius;
        foreach (Wheel w in wheels)
        {
            w.slipVelo = spin;
            w.angularVelocity = wheelTireVelo / w.radius;
        }
    }
}
