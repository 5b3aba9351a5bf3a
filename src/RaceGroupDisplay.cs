/*
 * Fills one list panel from a RaceGroup and shows a lock overlay until career progress reaches the
 * group's first race. GoRacing fills the career race list for this group before it switches to the
 * career race screen.
 */
using UnityEngine;
public class RaceGroupDisplay : MonoBehaviour, IListItem
{
	public RaceGroup raceGroup;
	public UILabel name;
	public UILabel description;
	public UILabel complete;
	public UITexture background;
	public GameObject lockedScreen;
	
	public void SetData(object dataObject)
	{
		// Objects of any other type are ignored, and the panel keeps its current content.
		if (dataObject is RaceGroup)
			Populate((RaceGroup)dataObject);
	}
	
	public void IsActive()
	{}
	
	public void Populate(RaceGroup group)
	{
		raceGroup = group;
		
		name.text = group.name;
		description.text = group.description;
		
		// The panel stays locked while firstRaceID exceeds progress. For example, a progress of 10
		// unlocks the County tier, whose first race is 10.
		lockedScreen.SetActive(group.firstRaceID > GameState.CareerProgress);
		
		background.mainTexture = (Texture)Resources.Load(raceGroup.background);
	}
	
	public void GoRacing()
	{
		CareerRaceListHandler.Instance.Populate(raceGroup.groupID);	
		RaceScreen.Instance.ShowCareerRaces();
	}
}
