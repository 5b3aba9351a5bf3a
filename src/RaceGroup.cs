/// <summary>
/// Describes one career championship tier: its display text, a background resource name and the ID
/// of its first race. The static Groups property serves a fixed table of seven tiers, built on
/// first access and then shared. RaceGroupDisplay compares firstRaceID against career progress to
/// lock a tier.
/// </summary>
public class RaceGroup
{
	public int groupID;
	public string name;
	public string description;
	public string background;
	public int firstRaceID;
	
	
	public RaceGroup(int groupID, string name, string description, string background, int firstRaceID)
	{
		this.groupID = groupID;
		this.name = name;
		this.description = description;
		this.background = background;
		this.firstRaceID = firstRaceID;
	}
	
	
	
	private static RaceGroup[] groups;
	/// <summary>
	/// The same array instance comes back on every read, so a caller that writes into it changes
	/// what every later caller sees.
	/// </summary>
	public static RaceGroup[] Groups
	{
		get
		{
			if (groups == null)
			{
				groups = new RaceGroup[7];
				
				// The firstRaceID values rise with groupID (1, 10, 18, 31, 47, 69, 93), so rising
				// career progress unlocks the tiers in this order. Some background names are
				// reused by more than one tier.
				groups[0] = new RaceGroup(1, 
									"City Championship",
									"The good 'ole boys are ready and waiting.\r\nThis is your proving ground. \r\nGood luck!",
									"CityBackground",
									1);
				
				groups[1] = new RaceGroup(2, 
									"County Championship",
									"Not bad. Lets see how you handle some\r\nracers from the next town over.",
									"CountyBackground",
									10);
				
				groups[2] = new RaceGroup(3, 
									"State Championship",
									"Movin' on up.. Ready for a real challenge?",
									"StateBackground",
									18);
				
				groups[3] = new RaceGroup(4, 
									"Regional Championship",
									"You've made quite a name for yourself. \r\nIt's time for the big leagues.",
									"RegionalBackground",
									31);
				
				groups[4] = new RaceGroup(5, 
									"National Championship",
									"Join the fastest racers from all over the \r\nnation... Show them what you got!",
									"StateBackground",
									47);
				
				groups[5] = new RaceGroup(6, 
									"World Championship",
									"You're on your own now. These are the best racers \r\nin the world. They don't all play fair, so \r\nkeep your head up and pay attention!",
									"WorldBackground",
									69);	
				
				groups[6] = new RaceGroup(7, 
									"The After Party",
									"So you probably think you're hot stuff... \r\nThink again.",
									"CountyBackground",
									93);							
			}
			
			return groups;
		} 
	}
}
