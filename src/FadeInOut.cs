/*
 * Pulses a widget's colour back and forth between originalHighlightColor and fadedHighlightColor
 * while it is active. Each frame it moves part of the way toward the current target and switches
 * direction once alpha passes 0.01 or 0.99.
 */
using UnityEngine;

public class FadeInOut : MonoBehaviour {
	
	public UIWidget highlight;
	
	public Color fadedHighlightColor = new Color(1f, 1f, 1f, 0f);
	public Color originalHighlightColor = new Color(1f, 1f, 1f, 1f);
	
	public float fadeDuration = 1f;
	
	private bool fadeOut = false;
	private bool fadeIn = false;
			
		
	// Use this for initialization
	void Start () {
		
		// Replaces any widget assigned in the inspector with this object's own UIWidget.
		highlight = gameObject.GetComponent<UIWidget>();
		fadeIn = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (highlight.gameObject.activeInHierarchy) {
			
			if (fadeOut == true) {	
				
				// Lerping by deltaTime / fadeDuration eases in gradually, e.g. at 60 fps with a
				// duration of 1, each frame covers about 1/60 of the remaining gap.
				highlight.color = Color.Lerp(highlight.color, fadedHighlightColor, Time.deltaTime / fadeDuration);
			
				if (highlight.color.a < 0.01f) {
					fadeOut = false;
					fadeIn = true;
				}
			}
			
			if (fadeIn == true) {
			
				highlight.color = Color.Lerp(highlight.color, originalHighlightColor, Time.deltaTime / fadeDuration);
			
				if (highlight.color.a > 0.99f) {
					fadeOut = true;
					fadeIn = false;
				}	
			}
		}
	}
}
