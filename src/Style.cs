/*
 * Captures a vehicle's visual options (paint, wheels, body parts, add-ons and wrap) into a plain
 * object. Translate builds one from an ApplyVehicleStyle by taking the vehicle's look and
 * overlaying the wheelie-bar flag. FromVehicle copies most fields straight across and derives a
 * few: a Street-class car with a supercharger gets the "Supercharger" hood, wheel colours are
 * copied only when their flags are set, and an empty wheelset falls back to the newer wheelset ID.
 */
using UnityEngine;

public class Style
{
    public Vehicle parentVehicle;
	
	public Style()
	{}
	
	static public Style Translate(ApplyVehicleStyle oldStyle, Vehicle vehicle)
	{
		// A null vehicle gives a blank style, so the wheelie-bar flag is the only value this
		// method sets on it.
		Style myStyle = vehicle == null ? new Style() : Style.FromVehicle(vehicle);
		// FromVehicle does not set HasWheelieBar, so this line is where the flag gets its value.
		myStyle.HasWheelieBar = oldStyle.showWheelieBars;
		
		return myStyle;
	}
	
	static public Style FromVehicle(Vehicle vehicle)
	{
		Style myStyle = new Style();
		
		myStyle.Hood = vehicle.HoodName;
		myStyle.Spoiler = vehicle.SpoilerName;
		myStyle.Wheels = vehicle.WheelsetID;
		myStyle.Color = vehicle.color;
		myStyle.HasSupercharger = vehicle.hasBlower;
		myStyle.HasZoomies = vehicle.hasZoomies;
		myStyle.HasSideExit = vehicle.hasSideExit;
		myStyle.HasParachutes = vehicle.hasParachutes;
		myStyle.HasDoublePurge = vehicle.hasDoublePurge;
		myStyle.HasSingleWheelieBar = vehicle.hasSingleWheelieBar;
        myStyle.parentVehicle = vehicle;
		
		myStyle.HasBlackWheels = vehicle.hasBlackWheels;
		
		myStyle.isMatte = vehicle.hasMattePaint;
		myStyle.isExtraGloss = vehicle.hasChromePaint;
		
		myStyle.hasSlicks = vehicle.HasSlicks;
		myStyle.hasBeadLocks = vehicle.HasBeadLocks;
		myStyle.hasColoredFronts = vehicle.HasColoredFronts;
		myStyle.hasColoredRears = vehicle.HasColoredRears;

		// This replaces whatever hood the vehicle named, but only for Street class; other classes
		// keep their hood name even with a blower.
		if (vehicle.Class == VehicleClass.Street && myStyle.HasSupercharger)
			myStyle.Hood = "Supercharger";
		
		// When a flag is off, the matching colour keeps Color's default of all zeros.
		if (myStyle.hasBeadLocks)
			myStyle.beadLockColor = vehicle.beadLockColor;
		
		if (myStyle.hasColoredFronts)
			myStyle.frontWheelColor = vehicle.frontWheelColor;
		
		if (myStyle.hasColoredRears)
			myStyle.rearWheelColor = vehicle.rearWheelColor;
		
		
		if (vehicle != null)
			myStyle.wrapData = vehicle.wrapData;
		
		myStyle.newWheels = vehicle.NewWheelsetID;
		
		// The check compares against string.Empty, so a null Wheels value is not replaced.
		if (myStyle.Wheels == string.Empty)
			myStyle.Wheels = myStyle.newWheels;
		
		return myStyle;
	}
	
    public Color Color { get; set; }
    public string Spoiler { get; set; }
    public string Hood { get; set; }
	public string Wheels { get; set; }
	public string newWheels { get; set; }
    public bool HasWheelieBar { get; set; }
    public bool HasSupercharger { get; set; }
    public bool HasZoomies { get; set; }
    public bool HasSideExit { get; set; }
    public bool HasParachutes { get; set; }
    public bool isMatte { get; set; }
    public bool isExtraGloss { get; set; }
    public bool HasDoublePurge { get; set; }
    public bool HasSingleWheelieBar { get; set; }
    public string wrapData { get; set; }
    public bool HasBlackWheels { get; set; }
	
	public bool hasSlicks { get; set; }
	public bool hasBeadLocks { get; set; }
	public Color beadLockColor { get; set; }
	
	public bool hasColoredFronts { get; set; }
	public bool hasColoredRears { get; set; }
	public Color frontWheelColor { get; set; }
	public Color rearWheelColor { get; set; }
}
