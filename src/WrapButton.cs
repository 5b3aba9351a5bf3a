using UnityEngine;

public class WrapButton : MonoBehaviour
{
	public string wrapName;
	public UITexture wrapImage;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	public void Initialize(string wrapName){
		this.wrapName = wrapName;
		// Resources.Load returns null when no asset exists at that path, which leaves the image
		// blank.
		wrapImage.mainTexture = (Texture) Resources.Load(wrapName);
	}
	
	public void Initialize(Texture wrap){
		// The texture's asset name becomes wrapName, so both overloads keep the name and the image
		// matched.
		wrapName = wrap.name;
		wrapImage.mainTexture = wrap;
	}
	
	public void SetAsTexture(){
	}
}
