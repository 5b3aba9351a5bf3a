using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

/// <summary>
/// Records recordTarget's position and rotation every physics step while recording, saves and
/// loads the path by name in PlayerPrefs, and plays a loaded path back on replayTarget one step
/// at a time. The test and tune ghost uses one instance to record and another to replay.
/// </summary>
public class Replay : MonoBehaviour
{
	public Transform recordTarget;
	public Transform replayTarget;

	/// <summary>
	/// Axes set to non-zero take positionOverrideValue instead of the recorded value, e.g. (1,0,0)
	/// pins the ghost to the other lane's x.
	/// </summary>
	public Vector3 overridePositions;
	public Vector3 positionOverrideValue;

	public bool recording;
	public bool replaying;

	List<Vector3> positions = new List<Vector3>();
	List<Quaternion> rotations = new List<Quaternion>();
	int replayIndex;

	/// <summary>
	/// A path is held (loaded, or recorded on this instance) to replay.
	/// </summary>
	public bool replayLoaded
	{
		get { return positions.Count > 0; }
	}

	public void Clear()
	{
		positions.Clear();
		rotations.Clear();
		recording = false;
		replaying = false;
		replayIndex = 0;
	}

	public void StartRecording()
	{
		positions.Clear();
		rotations.Clear();
		recording = recordTarget != null;
	}

	public void StopRecording()
	{
		recording = false;
	}

	public void StartReplay()
	{
		if (!replayLoaded || replayTarget == null)
		{
			return;
		}
		replayIndex = 0;
		replaying = true;
		replayTarget.gameObject.SetActive(true);
		// Shown at once at the first step, not for a frame where it was made: the recording's
		// steps were taken from the launch on, as this one is.
		ReplayStep();
	}

	public void StopReplay()
	{
		replaying = false;
	}

	/// <summary>
	/// One "x,y,z,qx,qy,qz,qw" entry per step, separated by ';'. An empty recording saves nothing.
	/// </summary>
	public void Save(string name)
	{
		if (positions.Count == 0)
		{
			return;
		}
		StringBuilder data = new StringBuilder();
		for (int i = 0; i < positions.Count; i++)
		{
			Vector3 p = positions[i];
			Quaternion q = rotations[i];
			if (i > 0)
			{
				data.Append(';');
			}
			data.Append(string.Join(",", new string[] { Format(p.x), Format(p.y), Format(p.z), Format(q.x), Format(q.y), Format(q.z), Format(q.w) }));
		}
		PlayerPrefs.SetString(name, data.ToString());
	}

	public void Load(string name)
	{
		Clear();
		string data = PlayerPrefs.GetString(name, string.Empty);
		if (data == string.Empty)
		{
			return;
		}
		foreach (string entry in data.Split(';'))
		{
			string[] v = entry.Split(',');
			if (v.Length < 7)
			{
				continue;
			}
			positions.Add(new Vector3(Parse(v[0]), Parse(v[1]), Parse(v[2])));
			rotations.Add(new Quaternion(Parse(v[3]), Parse(v[4]), Parse(v[5]), Parse(v[6])));
		}
	}

	void FixedUpdate()
	{
		if (recording && recordTarget != null)
		{
			positions.Add(recordTarget.position);
			rotations.Add(recordTarget.rotation);
		}

		if (replaying && replayTarget != null)
		{
			ReplayStep();
		}
	}

	void ReplayStep()
	{
		if (replayIndex >= positions.Count)
		{
			replaying = false;
			return;
		}
		Vector3 p = positions[replayIndex];
		if (overridePositions.x != 0f) p.x = positionOverrideValue.x;
		if (overridePositions.y != 0f) p.y = positionOverrideValue.y;
		if (overridePositions.z != 0f) p.z = positionOverrideValue.z;
		replayTarget.position = p;
		replayTarget.rotation = rotations[replayIndex];
		replayIndex++;
	}

	static string Format(float value)
	{
		return value.ToString("0.###", CultureInfo.InvariantCulture);
	}

	static float Parse(string value)
	{
		return float.Parse(value, CultureInfo.InvariantCulture);
	}
}
