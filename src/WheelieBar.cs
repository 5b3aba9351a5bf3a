/*
 * Adds a BoxCollider centred at local (0, height, distance), by default 2 up and -20 along z,
 * using the physic material loaded from Resources as "NoFrictionOrBounce", but only when a
 * Rigidbody is present. UpdateHeight rebuilds the collider at the new height. It does nothing, not
 * even storing the height, until Initialize has created a collider.
 */
using UnityEngine;

public class WheelieBar : MonoBehaviour
{
    private BoxCollider collider;
    private float distance = -20.0f;
    private float height = 2.0f;

    public float Height
    {
        set
        {
            height = value;
        }
        get
        {
            return height;
        }
    }

    public float Distance
    {
        set
        {
            distance = value;
        }
        get
        {
            return distance;
        }
    }

    public void UpdateHeight(float newHeight)
    {
        if (collider != null)
        {
            Destroy(collider);
            collider = null;
            Height = newHeight;
            Initialize();
        }
    }

    public void Initialize()
    {
        if (GetComponent<Rigidbody>() == null)
        {
            return;
        }
        if (collider == null)
        {
            collider = gameObject.AddComponent<BoxCollider>();
        }
        collider.center = new Vector3(0, height, distance);

        Debug.Log("Wheelie bar height: " + height);

        // Physic material
        collider.material = (PhysicMaterial)UnityEngine.Resources.Load("NoFrictionOrBounce");
    }

    // Update is called once per frame
    void Update()
    {
    }
}
