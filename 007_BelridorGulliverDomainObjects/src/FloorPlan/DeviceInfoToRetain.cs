/*
 * Holds the plain device details to retain: name, colour info ID, family type, an optional
 * engraving suggestion, child device names and whether the device is an emergency controller.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.FloorPlan
{
    public class DeviceInfoToRetain
    {
    	public string? DeviceName;
    	public uint ColorInfoID;
    	public FamilyType FamilyType;
    	public EngravingSuggestionInfo? EngravingSuggestionInfo { get; set; }
    	public List<string> ChildDeviceName = new List<string>();
    	public bool IsEmergencyController;
    }
}
