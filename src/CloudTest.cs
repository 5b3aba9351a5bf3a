/*
 * Manual test that asks the server for player 2 with GetPlayer, shows waitingIcon while the
 * request runs, and logs every field of every returned record.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudTest : MonoBehaviour {

	public GameObject waitingIcon;

	void Start () {
		// waitingIcon must be assigned, or Start throws.
		waitingIcon.SetActive(false);
	}

	void Update () {
		if(Input.GetMouseButtonUp(0)) {
		}
	}

	public void SendRequest() {

		Debug.Log("Sending request");

		var data = new List<KeyValuePair<string, object>>() {
			new KeyValuePair<string, object>("Command", "GetPlayer"),
			new KeyValuePair<string, object>("PlayerId", 2)
		};

		CloudRequest request = new CloudRequest(data, RequestComplete);
		StartCoroutine(request.Send());
		waitingIcon.SetActive(true);
	}

	/// <summary>
	/// Runs after failures too; a JSON parse failure shows up as one record with an ERROR field,
	/// and null fields print as NULL.
	/// </summary>
	void RequestComplete(CloudRequest request) {
		Debug.Log("In callback. Returned: ");
		Debug.Log(request.ReturnData);
		Debug.Log("Has data? " + request.HasData);

		if(request.HasData) {
			foreach(Dictionary<string, object> record in request.Response) {
				Debug.Log("------START------");

				foreach(KeyValuePair<string, object> pair in record) {
					if(pair.Value != null) {
						Debug.Log("\t" + pair.Key + ": " + pair.Value.ToString());
					}
					else
						Debug.Log("\t" + pair.Key + ": NULL");
				}

				Debug.Log("------END------");
			}
		}

		waitingIcon.SetActive(false);
	}
}
