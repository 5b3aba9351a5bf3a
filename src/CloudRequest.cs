/*
 * Packs name/value pairs into a form post, adds the player's credentials and a hash of the values,
 * waits for the reply, then hands itself to OnComplete. The reply is parsed lazily by Response,
 * and HasData, HadError and Error all read that result.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CloudRequest : MonoBehaviour {
	public delegate void Complete(CloudRequest request);
	public List<KeyValuePair<string, object>> RequestData = new List<KeyValuePair<string, object>>();

	private string httpError;

	private Dictionary<string, object>[] response;

	public Complete OnComplete;

	public CloudRequest() {
	}

	public CloudRequest(int playerId, string passwordHash, List<KeyValuePair<string, object>> data, Complete callBack)
		: this(playerId, passwordHash, data) {
		if(callBack != null) {
			this.OnComplete = callBack;
		}
	}

	public CloudRequest(List<KeyValuePair<string, object>> data, Complete callBack) {
		RequestData = data;
		if(callBack != null) {
			this.OnComplete = callBack;
		}
	}

	public CloudRequest(int userId, string passwordHash, List<KeyValuePair<string, object>> data)
		: this(userId, passwordHash) {
		this.RequestData = data;
	}

	public CloudRequest(int playerId, string passwordHash)
		: this() {
	}

	public string ReturnData { get; set; }

	public bool HadError {
		get {
			if(httpError != null || HasData && Response.Count() > 0 && Response[0].ContainsKey("ERROR") && Response[0]["ERROR"] != null) {
				return true;
			}
			else {
				return false;
			}
		}
	}

	public string Error {
		get {
			if(httpError != null) {
				return httpError;
			}
			else if(Response.Count() > 0 && Response[0].ContainsKey("ERROR")) {
				return Response[0]["ERROR"].ToString();
			}
			else {
				return "Unknown error with CloudRequest.";
			}
		}
	}

	public bool HasData {
		get {
			// A body of two characters or fewer, such as [], counts as no data until Response has
			// been parsed.
			if(response != null) {//can be an empty array
				return true;
			}

			return (ReturnData != null && ReturnData.Length > 2);
		}
	}

	public IEnumerator Send() {
		
		WWWForm form = new WWWForm();

		// Send changes RequestData, so a second Send on the same object appends the credentials
		// again and changes the hash.
		if(GameState.PlayerId != 0) {
			RequestData.Add(new KeyValuePair<string, object>("PlayerId", GameState.PlayerId));
		}

		if(GameState.PasswordHash != null) {
			RequestData.Add(new KeyValuePair<string, object>("PasswordHash", GameState.PasswordHash));
		}
		else {
			Debug.Log("Password hash was null!");
		}

		form.AddField("RequestHash", RequestHash);

		foreach(KeyValuePair<string, object> item in RequestData) {
			if(item.Value is int)
				form.AddField(item.Key, (int)item.Value);
			else
				form.AddField(item.Key, Convert.ToString(item.Value));
		}

		WWW request = new WWW("http://games.example/cloudrequest.aspx", form);
		yield return request;
		if(!String.IsNullOrEmpty(request.error)) {
			httpError = request.error;
		}
		else {
			ReturnData = request.text;
		}

		// Runs after HTTP failures as well, so callbacks must test HadError.
		if(OnComplete != null) {
			OnComplete(this);
		}
	}

	/// <summary>
	/// Joins the text of each non-null value in list order, appends the pair count, and applies
	/// Utility.MD5 twice. Example: Command GotNLBonus, PlayerId 7 and PasswordHash h give
	/// GotNLBonus7h3. Null values are skipped but still counted.
	/// </summary>
	public string RequestHash {
		get {
			string hashInput = String.Empty;//This has to match what server does.
			foreach(KeyValuePair<string, object> item in RequestData) {
				if(item.Value != null)
					hashInput += item.Value.ToString();
			}

			hashInput += RequestData.Count.ToString();
			return Utility.MD5(Utility.MD5(hashInput));
		}
	}

	public Dictionary<string, object>[] Response {
		get {
			if(response == null) {
				// Parses once and caches the result. A parse failure becomes a single record whose
				// ERROR holds the message, so HadError and Error report it.
				try {
					response = JsonConvert.DeserializeObject<Dictionary<string, object>[]>(ReturnData);
				}
				catch(Exception e) {
					Debug.Log("Error parsing JSON: " + e.Message);
					response = new Dictionary<string, object>[] { new Dictionary<string, object>() { { "ERROR", "Error parsing JSON: " + e.Message } } };
				}
			}
			return response;
		}
		set {
			response = value;
		}
	}
}
