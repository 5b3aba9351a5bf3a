using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Garage camera. It orbits targetObject (the focused car) at the offset it had when it first saw
/// a target, slowly while UIController.autoRotate is on, or by dragging unless disableSlide is
/// set. With allowSwitching, a horizontal swipe in the garage selects the neighbouring car.
/// </summary>
public class CameraRotate : MonoBehaviour
{
	public Transform targetObject;
	public bool allowSwitching = true;
	public bool disableSlide;

	/// <summary>
	/// Set to take the camera's present offset from the target as the orbit again (on at first).
	/// </summary>
	public bool switchedGarages = true;

	public float autoRotateSpeed = 5f;
	public float dragSpeed = 0.3f;
	public float swipeThreshold = 100f;

	Vector3 offset;
	Vector2 touchDown;
	Vector2 lastTouch;

	void LateUpdate()
	{
		if (targetObject == null)
		{
			return;
		}

		if (switchedGarages)
		{
			offset = transform.position - targetObject.position;
			switchedGarages = false;
		}

		Vector2 touch = Input.mousePosition;
		float turn = 0f;

		if (Input.GetMouseButtonDown(0))
		{
			touchDown = touch;
		}
		else if (Input.GetMouseButton(0))
		{
			if (!disableSlide)
			{
				turn = (touch.x - lastTouch.x) * dragSpeed;
			}
		}
		else if (UIController.Instance != null && UIController.Instance.autoRotate)
		{
			turn = autoRotateSpeed * Time.deltaTime;
		}
		lastTouch = touch;

		if (Input.GetMouseButtonUp(0) && allowSwitching && Mathf.Abs(touchDown.x - touch.x) > swipeThreshold)
		{
			// A swipe to the left moves to the next car.
			SwitchVehicle(touchDown.x > touch.x ? 1 : -1);
		}

		offset = Quaternion.Euler(0f, turn, 0f) * offset;
		transform.position = targetObject.position + offset;
		transform.LookAt(targetObject);
	}

	void SwitchVehicle(int direction)
	{
		if (UIController.Instance == null || !UIController.Instance.inGarage)
		{
			return;
		}

		List<GameObject> cars = UIController.Instance.currentGarageVehicles;
		int current = cars.FindIndex(g => g.GetComponent<VehicleData>().Data.key == GameState.CurrentVehicleKey);
		int index = current + direction;
		if (current < 0 || index < 0 || index >= cars.Count)
		{
			return;
		}

		string key = cars[index].GetComponent<VehicleData>().Data.key;
		GameState.CurrentVehicleKey = key;
		UIController.Instance.FocusVehicle(key);
		UIController.Instance.ShowDamageIndicator();
	}
}
