// Stand-in for the bought car-physics asset: CarDynamics, SoundController and CarCameras.
// Only the fields and calls the game's scripts use; no sound or camera work is done here.
using UnityEngine;

public class CarDynamics : MonoBehaviour
{
}

public class SoundController : MonoBehaviour
{
    public float engineThrottlePitchFactor = 1f;
    public float engineNoThrottlePitchFactor = 1f;
    public float engineNoThrottleVolume = 1f;
    public bool enableTurbo;
    public bool enableTwoStep;
}

public class CarCameras : MonoBehaviour
{
    public static bool DeployedChutes;
    public float lookOffsetXTarget;
    public float streetDistanceTarget;
    public float xShakeMax;
    public float yShakeMax;
    Transform car;

    public void SetCar(Transform target)
    {
        car = target;
    }

    public void ExplosiveShake(float xMagnitude, float yMagnitude, float damping)
    {
        xShakeMax = xMagnitude;
        yShakeMax = yMagnitude;
    }
}
