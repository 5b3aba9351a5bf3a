using UnityEngine;

/// <summary>
/// Builds car models from their Resources prefabs for the garage, dealership, body shop, dyno and
/// races. Each car carries a VehicleData with its Vehicle and comes back inactive; the caller
/// places it and turns it on (RaceTiming.Initialize does so for race cars).
/// </summary>
public static class VehicleConfigurator
{
	/// <summary>
	/// keyOrResourceName is an owned car's key ("Fox-abc...") or a catalogue resource name ("Fox").
	/// currentVehicle: the data is GameState.CurrentVehicle itself, with its unsaved body shop
	/// try-ons, instead of a fresh load by key. displayOnly: driving, physics and mesh colliders
	/// are stripped, as the garage previews do. shadow: with displayOnly, the ShadowPlacement
	/// stays (reflections drop it; a car that is not display only always keeps it). stock: the
	/// car is shown as the dealer sells it, reset to stock.
	/// </summary>
	public static GameObject MakeVehicle(string keyOrResourceName, bool currentVehicle, bool displayOnly, bool shadow, bool stock)
	{
		Vehicle data;
		if (currentVehicle && GameState.CurrentVehicle != null && GameState.CurrentVehicle.key == keyOrResourceName)
		{
			data = GameState.CurrentVehicle;
		}
		else
		{
			// Resource names hold no '-', keys always do. A catalogue car has no saved data, so it is
			// always shown stock.
			bool catalogue = !keyOrResourceName.Contains("-");
			data = catalogue ? Vehicle.GetByResourceName(keyOrResourceName) : Vehicle.GetByKey(keyOrResourceName);
			if ((stock || catalogue) && data != null)
			{
				Vehicle.ResetVehicle(data);
			}
		}

		GameObject car = GameObject.Instantiate((GameObject)Resources.Load(Vehicle.ResourceNameFromKey(keyOrResourceName)));
		car.SetActive(false);

		if (displayOnly)
		{
			// Stripping removes every behaviour at the end of the frame, so the car gets a fresh
			// VehicleData below; a prefab's own goes at once, so lookups this frame find the new one.
			GameObject.DestroyImmediate(car.GetComponent<VehicleData>());
			GameObject.Destroy(car.GetComponent<AxisCarController>());
			GameObject.Destroy(car.GetComponent<CarDynamics>());
			GameObject.Destroy(car.GetComponent<Drivetrain>());
			Utility.RemoveAllComponents(car, true, true, shadow);
			GameObject.Destroy(car.GetComponent<Rigidbody>());
		}

		VehicleData vehicleData = car.GetComponent<VehicleData>();
		if (vehicleData == null)
		{
			vehicleData = car.AddComponent<VehicleData>();
		}
		vehicleData.Key = keyOrResourceName;
		vehicleData.Data = data;

		ApplyStyle(car, car.GetComponent<ApplyVehicleStyle>(), vehicleData);

		if (!displayOnly)
		{
			AddBodyShake(car, vehicleData);
		}

		return car;
	}

	/// <summary>
	/// Offset that puts the car's wheel contact on the ground when added to a floor position. With
	/// no contact child the offset is zero.
	/// </summary>
	public static Vector3 GroundOffset(GameObject car)
	{
		Transform contact = car.transform.Find("FrontWheelContact");
		if (contact == null)
		{
			contact = car.transform.Find("RearWheelContact");
		}
		if (contact == null)
		{
			return Vector3.zero;
		}
		return new Vector3(0f, car.transform.position.y - contact.position.y, 0f);
	}

	/// <summary>
	/// Shows the vehicle's parts, finish and colours on the model.
	/// </summary>
	public static void ApplyStyle(GameObject car, ApplyVehicleStyle styleController, VehicleData vehicleData)
	{
		if (styleController == null || vehicleData.Data == null)
		{
			return;
		}

		Vehicle v = vehicleData.Data;
		styleController.parentVehicle = v;
		styleController.showScoop = v.hasBlower;
		styleController.showWheelieBars = v.hasWheelieBar;
		// Matte wins when both finishes are installed, as in the garage view.
		styleController.isMatte = v.hasMattePaint;
		styleController.isExtraGloss = v.hasChromePaint && !v.hasMattePaint;
		styleController.isBlackWheels = v.hasBlackWheels;

		styleController.SetAccessories(Style.Translate(styleController, v));
		styleController.SetRollbarColor(v.rollBarColor);
	}

	/// <summary>
	/// Rocks the body ("Car" child) while the engine is below full throttle. Needs the Drivetrain.
	/// </summary>
	public static void AddBodyShake(GameObject car, VehicleData vehicleData)
	{
		Drivetrain drivetrain = car.GetComponent<Drivetrain>();
		Transform body = car.transform.Find("Car");
		if (drivetrain == null || body == null)
		{
			return;
		}

		BodyShake shake = body.GetComponent<BodyShake>();
		if (shake == null)
		{
			shake = body.gameObject.AddComponent<BodyShake>();
		}
		shake.myTransform = body;
		shake.vehicleDrivetrain = drivetrain;
	}
}
