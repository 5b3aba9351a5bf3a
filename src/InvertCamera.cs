/*
 * Mirrors this camera's image left to right by scaling the projection's x by -1 each frame, and
 * reverses backface culling while it renders.
 */
using UnityEngine;

public class InvertCamera : MonoBehaviour {

	void OnPreCull()
	{
        GetComponent<Camera>().ResetWorldToCameraMatrix();
		
		GetComponent<Camera>().ResetProjectionMatrix();
       
        GetComponent<Camera>().projectionMatrix = GetComponent<Camera>().projectionMatrix * Matrix4x4.Scale(new Vector3(-1, 1, 1));
	}
	
	void OnPreRender()
	{
		GL.SetRevertBackfacing(true);
	}
	
	void OnPostRender()
	{
		GL.SetRevertBackfacing(false);
	}
}
