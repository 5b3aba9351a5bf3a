/*
 * Sets up one chat bubble: its text, a background padded 20 units beyond the label, and a pivot,
 * position and grey shade that depend on sent.
 */
using UnityEngine;

public class ChatBubble : MonoBehaviour {
	public UILabel label;
	public UISprite background;
	public bool sent;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Instantiate(string data, bool sent)
	{
		label.text = data;
		
		// The background is sized from the label right after its text is set. A 200×40 label gets
		// a 220×60 background.
		background.width=label.width+20;
		background.height=label.height+20;
		this.sent = sent;
		
		// Sent bubbles anchor top-right at x −380 in darker grey. Received ones anchor top-left at
		// x −10 in lighter grey.
		if(sent)
		{
			label.pivot = UIWidget.Pivot.TopRight;
			GetComponent<UITexture>().pivot = UIWidget.Pivot.TopRight;
			background.transform.localPosition = new Vector3(-380, background.transform.localPosition.y, background.transform.localPosition.z);
			background.color = new Color(0.4f,0.4f,0.4f);
		}
		else
		{
			label.pivot = UIWidget.Pivot.TopLeft;
			GetComponent<UITexture>().pivot = UIWidget.Pivot.TopLeft;
			background.transform.localPosition = new Vector3(-10, background.transform.localPosition.y, background.transform.localPosition.z);
			background.color = new Color(0.6f,0.6f,0.6f);
		}

		


	}
}
