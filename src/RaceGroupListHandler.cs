using UnityEngine;
using System.Collections;
public class RaceGroupListHandler : MonoBehaviour
{
	public ItemList list;
	public GameObject panelPrefab;
	public static RaceGroupListHandler Instance;
	
	Hashtable cache = new Hashtable();
	
	// Use this for initialization
	void Start ()
	{
		// The first instance becomes the shared one. Later instances still fill their own list.
		if (Instance == null)
			Instance = this;
		
		Populate();
	}
	
	/// <summary>
	/// Instantiate a prefab for each element in the race data,
	/// passing it the matching element from the race data 
	/// </summary>
	public void Populate()
	{
		// One panel per championship tier, in tier order.
		list.Instantiate(panelPrefab,RaceGroup.Groups);
		
	}
}
