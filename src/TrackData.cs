/*
 * Applies a track's lighting to the scene each time its component is enabled: ambient colours and
 * intensity, fog with its colour and start and end distances, and the skybox material. Fog is
 * switched on regardless of the track.
 */
using UnityEngine;

public class TrackData : MonoBehaviour {
	
	public string TrackName;
	public Material skyBox;
	public float ambientIntensity;
	public Color ambientSky;
	public Color ambientHorizon;
	public Color ambientGround;
	public Color fogColor;
	public int fogStart;
	public int fogEnd;
	
	void OnEnable()
	{
		RenderSettings.ambientEquatorColor = ambientHorizon;
		RenderSettings.ambientIntensity = ambientIntensity;
		RenderSettings.ambientSkyColor = ambientSky;
		RenderSettings.ambientGroundColor = ambientGround;
		
		RenderSettings.fog = true;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogStartDistance = fogStart;
		RenderSettings.fogEndDistance = fogEnd;
		
		RenderSettings.skybox = skyBox;
	}
}
