/*
 * A PowPak switch-leg accessor that limits load assignment by the capacity of the device's digital
 * link and, for Loop1 on two enclosure types, adds the interface options.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ModelViews
{
	public class SwitchLegAccessorForPowPak : SwitchLegAccessor
	{
		readonly EnclosureDeviceModelView device;

		public SwitchLegAccessorForPowPak(EnclosureModelView enclosure, InputOutputOptionType optionType, int loopNumber, string customName, params int[] loopNumbers) :
			base(enclosure, optionType, loopNumber, customName, loopNumbers)
		{
			// The enclosure must hold at least one device, because First throws on an empty
			// collection.
			device = (EnclosureDeviceModelView) enclosure.DeviceModelViewCollection.First();
		}

		public override bool CanAssignLoads
		{
			// Compares the device's assigned switch legs with the node limit of its first digital
			// link: with a limit of 3, two assigned legs still allow assignment and three do not.
			get { return device.AssignedSwitchLegs.Count < device.Device.GetDigitalLinks().First().GetMaximumNumberOfLinkNodes(); }
		}

		protected override void InitializeInputOutputOptions()
		{
			if (dataOptions == null)
			{
				dataOptions = new List<DeviceDataOptions>();
			}

			var enclosure = (EnclosureModelView)Data;

			if (enclosure != null)
			{
				if (Type.Equals(InputOutputOptionType.Loop1) &&
				    (enclosure.ModelInfo.EnclosureInfo.EnclosureType.Equals(EnclosureType.P003_EA) ||
				     enclosure.ModelInfo.EnclosureInfo.EnclosureType.Equals(EnclosureType.Q003_EA_GD)))
				{
					dataOptions.Add(DeviceDataOptions.Interface);
					dataOptions.Add(DeviceDataOptions.InterfaceQuantity);
				}
			}
		}
	}
}
