/*
 * Pans a map camera rig by dragging and selects tracks by tapping. While the button is held or a
 * touch is active, the transform moves in x and z by the pointer delta times multiplier, and any
 * axis move beyond its limits is dropped. On release, a ray from mapCamera up to 100 units checks
 * what was hit. If the drag was shorter than 50 pixels and the hit object's name contains "South"
 * and an underscore, the text after the first underscore becomes the current track and the Race
 * screen opens.
 */
using UnityEngine;

public class MapSlide : MonoBehaviour
{
    public Vector2 xLimits;
    public Vector2 zLimits;
    public float multiplier;
    public Vector2 initialPosition = Vector2.zero;
    private Vector2 startPosition = Vector2.zero;

    private Transform myTransform;
    public Camera mapCamera;

	void Start () {
        myTransform = transform;
	}
	
	void Update ()
	{
        if (Input.GetMouseButtonUp(0))
        {
            RaycastHit hit;
            hit = new RaycastHit();
            Ray ray = mapCamera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, 100))
            {
                // On the release frame, initialPosition still holds the last held pointer
                // position, so this measures the whole drag. A press at (400,300) last held at
                // (420,310) moves about 22 px and counts as a tap.
                if((startPosition - initialPosition).magnitude < 50)
                {
                    if (hit.collider.gameObject.name.Contains("South"))
                    {
                        if (hit.collider.gameObject.name.Split('_').Length > 1)
                        {
                            GameState.CurrentTrack = hit.collider.gameObject.name.Split('_')[1];
                            UIController.Instance.ShowScreen("Race", true, false, true, true, false, false, true);

                        }
                    }
                }
            }
        }
	    if(Input.GetMouseButton(0) || Input.touchCount > 0)
        {
            // Vector2.zero means no drag is in progress. It is reset whenever no input is held.
            if(initialPosition == Vector2.zero)
            {
                if (Input.touchCount > 0)
                {
                    initialPosition =Input.GetTouch(0).position;
                }
                else
                {
                    initialPosition =(Vector2)Input.mousePosition;
                }
                startPosition = initialPosition;
            }
            Vector2 position = Vector2.zero;
            if (Input.touchCount > 0)
            {
                position = Input.GetTouch(0).position;
            }
            else
            {
                position = (Vector2)Input.mousePosition;
            }
            // Pointer movement is inverted and scaled. With multiplier 0.1, moving 20 px right
            // lowers x by 2.
            float xMove = myTransform.localPosition.x + (initialPosition.x - position.x) * multiplier;
            float zMove = myTransform.localPosition.z + (initialPosition.y - position.y) * multiplier;
            // Each axis is checked on its own, so a blocked axis keeps its value while the other
            // still moves.
            if (xMove < xLimits.x || xMove > xLimits.y)
                xMove = myTransform.localPosition.x;
            if (zMove < zLimits.x || zMove > zLimits.y)
                zMove = myTransform.localPosition.z;

            myTransform.localPosition = new Vector3(xMove, myTransform.localPosition.y, zMove);
            // Storing this frame's position makes the next frame's delta incremental.
            initialPosition = position;
        }
        else
        {
            initialPosition = Vector2.zero;
        }
	}
}
