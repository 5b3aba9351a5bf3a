// Stand-in for the bought car-physics asset: axles and wheels (Axles, Axle, Wheel).
// Only the members the game's scripts use. A car built without wheels gets four plain ones
// ("wheel FL", "wheel FR", "wheel RL", "wheel RR") as children when first asked.
using UnityEngine;

public class Axles : MonoBehaviour
{
    Axle front, rear;
    Wheel[] all;

    public Axle frontAxle { get { Build(); return front; } }
    public Axle rearAxle { get { Build(); return rear; } }
    public Wheel[] allWheels { get { Build(); return all; } }

    void Awake()
    {
        Build();
    }

    // Uses the car's own Wheel components in child order (front left, front right, rear left,
    // rear right) and adds any that are missing.
    void Build()
    {
        if (rear != null) return;
        Wheel[] found = GetComponentsInChildren<Wheel>(true);
        string[] names = { "wheel FL", "wheel FR", "wheel RL", "wheel RR" };
        all = new Wheel[4];
        for (int i = 0; i < 4; i++)
        {
            if (i < found.Length) { all[i] = found[i]; continue; }
            GameObject holder = new GameObject(names[i]);
            holder.transform.SetParent(transform, false);
            all[i] = holder.AddComponent<Wheel>();
        }
        front = MakeAxle(all[0], all[1]);
        rear = MakeAxle(all[2], all[3]);
    }

    Axle MakeAxle(Wheel left, Wheel right)
    {
        Axle axle = gameObject.AddComponent<Axle>();
        axle.leftWheel = left;
        axle.rightWheel = right;
        axle.wheels = new Wheel[] { left, right };
        return axle;
    }
}

// A component rather than a plain class so that a cloned car gets its own axles.
public class Axle : MonoBehaviour
{
    public Wheel leftWheel, rightWheel;
    public Wheel[] wheels;
    public float forwardGripFactor = 1f;
    public float bumpRate, reboundRate, suspensionTravel, suspensionRate;
}

public class Wheel : MonoBehaviour
{
    public float radius = 0.33f;            // m
    public float angularVelocity;           // rad/s
    public float forwardGripFactor = 1f;    // grip as a share of the weight on this wheel
    public float rotationalInertia = 1f;    // kg m^2
    public float slipVelo;                  // m/s the tread runs ahead of the road
    public GameObject model;
}
