/*
 * Defines a fixed set of sixteen drag strips, one at each of four levels in each of four
 * territories, and picks from them based on the player's state. GetRandomTrack filters by unlocked
 * territory and a level range, and unless told otherwise it skips tracks that current events
 * already use. The other lookups classify each track against GameState's home and rival
 * territories at call time, so their results change when those territories change.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Tracks
{
	/// <summary>
	/// The static constructor fills this list in territory order (South, North, East, West) and
	/// level order within each territory. Find and FindLast return different tracks only because of
	/// that order.
	/// </summary>
	public static List<Track> List;

	static Tracks()
	{
		Tracks.List = new List<Track>();
		Tracks.List.Add(new Track(TrackLevel.STREET, Territory.SOUTH, "South1"));
		Tracks.List.Add(new Track(TrackLevel.COUNTY, Territory.SOUTH, "South2"));
		Tracks.List.Add(new Track(TrackLevel.STATE,  Territory.SOUTH, "South3"));
		Tracks.List.Add(new Track(TrackLevel.PRO,    Territory.SOUTH, "South4"));
		Tracks.List.Add(new Track(TrackLevel.STREET, Territory.NORTH, "North1"));
		Tracks.List.Add(new Track(TrackLevel.COUNTY, Territory.NORTH, "North2"));
		Tracks.List.Add(new Track(TrackLevel.STATE,  Territory.NORTH, "North3"));
		Tracks.List.Add(new Track(TrackLevel.PRO,    Territory.NORTH, "North4"));
		Tracks.List.Add(new Track(TrackLevel.STREET, Territory.EAST, "East1"));
		Tracks.List.Add(new Track(TrackLevel.COUNTY, Territory.EAST, "East2"));
		Tracks.List.Add(new Track(TrackLevel.STATE,  Territory.EAST, "East3"));
		Tracks.List.Add(new Track(TrackLevel.PRO,    Territory.EAST, "East4"));
		Tracks.List.Add(new Track(TrackLevel.STREET, Territory.WEST, "West1"));
		Tracks.List.Add(new Track(TrackLevel.COUNTY, Territory.WEST, "West2"));
		Tracks.List.Add(new Track(TrackLevel.STATE,  Territory.WEST, "West3"));
		Tracks.List.Add(new Track(TrackLevel.PRO,    Territory.WEST, "West4"));
	}
	
	public static Track GetRandomTrack(TrackLevel minimumTrackLevel, TrackLevel maximumTrackLevel, bool ignoreTaken = false)
	{
		List<Track> tracks = new List<Track>();
		
		List<Territory> territories = GameState.UnlockedTerritories;
		
		
		foreach (Track track in Tracks.List)
		{
			// The level range is inclusive at both ends and relies on the numeric order of the
			// TrackLevel values.
			if (territories.Contains(track.Territory) && track.Level >= minimumTrackLevel && track.Level <= maximumTrackLevel)
			{
				if (!ignoreTaken)
				{
					// A track counts as taken when any current event's track has the same name;
					// events with no track are skipped.
					if (RaceEvent.CurrentEvents.Find(x => x.Track != null && x.Track.Name == track.Name) == null)
						tracks.Add(track);
				}
				else
					tracks.Add(track);
			}
		}
		
		// The result is null when nothing is left, for example when every eligible track is taken
		// or no territory is unlocked, so callers must check for it.
		if (tracks.Count == 0)
			return null;
		
		// The int overload excludes its upper bound, so each candidate is equally likely.
		return tracks[UnityEngine.Random.Range(0, tracks.Count)];
	}
	
	/// <summary>
	/// Each territory has one track per level, so at most one track matches and FindLast acts like
	/// Find. The result is null if no track matches.
	/// </summary>
	public static Track GetRivalTrack(TrackLevel level)
	{	return List.FindLast(delegate(Track track){return track.IsRival && track.Level == level;});	}
	
	public static Track GetHomeTrack(TrackLevel level)
	{	return List.FindLast(delegate(Track track){return track.IsHome && track.Level == level;});	}
	
	/// <summary>
	/// Given the list order, with home South and rival North, level STATE returns East3 here and
	/// West3 from GetLastOtherTrack.
	/// </summary>
	public static Track GetFirstOtherTrack(TrackLevel level)
	{	return List.Find(delegate(Track track){return track.IsOther && track.Level == level;});	}
	
	public static Track GetLastOtherTrack(TrackLevel level)
	{	return List.FindLast(delegate(Track track){return track.IsOther && track.Level == level;});	}
}

public class Track
{
	public Track(TrackLevel level, Territory territory, string name)
	{
		Level = level;
		Territory = territory;
		Name = name;
	}
	
	public TrackLevel Level { get; set; }
	public Territory Territory { get; set; }
	public string Name { get; set; }

	/// <summary>
	/// The territory is read from GameState on each call rather than stored on the track.
	/// </summary>
	public bool IsRival { get { return Territory == GameState.RivalTerritory; } }
	public bool IsHome { get { return Territory == GameState.HomeTerritory; } }
	public bool IsOther { get { return Territory != GameState.HomeTerritory && Territory != GameState.RivalTerritory; } }
}
