/*
 * Fills the race list. The group overload lists a group's races and, when the player's current
 * career race is in that group, calls ShowItem with that race's position. The other overload lists
 * every career race.
 */
using UnityEngine;
using System.Collections;

public class CareerRaceListHandler : MonoBehaviour {
	public ItemList list;
	public GameObject panelPrefab;
	public static CareerRaceListHandler Instance;
	System.Collections.Hashtable cache = new System.Collections.Hashtable();
	
	// Use this for initialization
	void Start () {
		// Only the first instance started is kept as Instance.
		if(Instance == null) Instance = this;
	}

	public void Populate(int groupID)
	{
		Race[] plainRaces = Race.GroupRaces(groupID);
		list.Instantiate(panelPrefab, plainRaces);
		int removeCount=0;
		bool didThis = false;
		foreach(Race race in plainRaces)
		{
			// removeCount counts the group's races with an id below CareerProgress. With ids 10–14
			// and progress 12, removeCount is 2, didThis is true, and ShowItem(2) is called.
			if(race.id<GameState.CareerProgress)
			{
				removeCount++;
			}
			else if(race.id==GameState.CareerProgress)
			{
				didThis = true;
			}
		}
		if(removeCount > 0)
		{
			if(didThis==true)
			{
				list.ShowItem(removeCount);
			}
		} 
	}
	
	public void Populate()
	{
		list.Instantiate(panelPrefab, Race.CareerRaces);
	}
}
