/*
 * Represents one load loop in the single-line report as a read-only list of zones under a parent
 * item, optionally with a device ID. It also picks which hidden-load reference type the loop uses,
 * based on the parent device's enclosure device type. The three-argument constructor does all the
 * work, and the four-argument one chains to it and then sets the ID.
 */
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects.OneLine;

/// <summary>
/// A OneLine Loop would just be all of the zone modules and/or appropriate hardware and modules (LWGE);
/// </summary>
public class OneLineLoop : OneLineItem, IOneLineLoop
{
    public OneLineLoop(ReadOnlyCollection<IOneLineZone> oneLineZoneList, OneLineItemType oneLineItemType, uint deviceId, IOneLineItem parent)
		: this(oneLineZoneList, oneLineItemType, parent)
	{
        this.ID = deviceId;
	}

	public OneLineLoop(ReadOnlyCollection<IOneLineZone> oneLineZoneList, OneLineItemType oneLineItemType, IOneLineItem parent) 
		: base(oneLineItemType, parent)							 
	{
        this.Zones = oneLineZoneList;
		// Runs after Zones is set. The parent must be an IOneLineDevice, because its
		// EnclosureDeviceType drives the choice.
		SetHiddenBallastReferenceType(parent as IOneLineDevice);
    }


	/// <summary>
	/// Zone List
	/// </summary>
	public ReadOnlyCollection<IOneLineZone> Zones { get; set; }

	public bool IsReferencePlacedForLoop { get; set; }

	public ReferenceType HiddenBallastReferenceType { get; set; }

	private void SetHiddenBallastReferenceType(IOneLineDevice parent)
    {
        // The three Dali types share the Dali reference and TdbuLine gets the T-series one. Every
        // other enclosure type falls back to hidden ballast loads.
        switch (parent.EnclosureDeviceType)
        {
			case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DaliBallast:
			case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DaliLine:
			case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.DaliDriver:
                HiddenBallastReferenceType = ReferenceType.HiddenDaliLoads;
                break;
			case Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureDeviceType.TdbuLine:
				HiddenBallastReferenceType = ReferenceType.HiddenTSeriesLoads;
				break;
			default:
				HiddenBallastReferenceType = ReferenceType.HiddenBallastLoads;
				break;
		}
    }
}
