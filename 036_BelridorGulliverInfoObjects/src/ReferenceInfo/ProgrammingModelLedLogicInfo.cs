/*
 * Lists, in a fixed order, the LED logic types a device of a given object type may use; reverse
 * LED logic removes the choices driven by pressing or by RS232.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
	public class ProgrammingModelLedLogicInfo
	{
		public static List<LedLogicType> GetValidLedLogicTypes(ObjectType objectType, bool useReverseLedLogic)
		{
			List<LedLogicType> validLedLogicTypes = new List<LedLogicType>();

			switch (objectType)
			{
				case ObjectType.ButtonDevice:
				case ObjectType.ButtonGroup:
				case ObjectType.ButtonGroupListItem:
					{
						validLedLogicTypes.Add(LedLogicType.Scene);
						validLedLogicTypes.Add(LedLogicType.Room);
						validLedLogicTypes.Add(LedLogicType.Pathway);

						// Reverse LED logic drops MomentaryOnWhenPressed and ViaRS232, so a
						// ButtonDevice gets four choices instead of six.
						if (!useReverseLedLogic)
						{
							validLedLogicTypes.Add(LedLogicType.MomentaryOnWhenPressed);
							validLedLogicTypes.Add(LedLogicType.ViaRS232);
						}

						validLedLogicTypes.Add(LedLogicType.StateDependent);
						break;
					}

				case ObjectType.GenericInterface:
				case ObjectType.AppearanceSelectorGroup:
					{
						validLedLogicTypes.Add(LedLogicType.Scene);
						validLedLogicTypes.Add(LedLogicType.Room);
						validLedLogicTypes.Add(LedLogicType.Pathway);

						if (!useReverseLedLogic)
						{
							validLedLogicTypes.Add(LedLogicType.ViaRS232);
						}

						validLedLogicTypes.Add(LedLogicType.StateDependent);
						break;
					}
				// HVAC and EcoController always get only MomentaryOnWhenPressed, whatever
				// useReverseLedLogic is.
				case ObjectType.HVAC:
				case ObjectType.EcoController:
					{
						validLedLogicTypes.Add(LedLogicType.MomentaryOnWhenPressed);
						break;
					}
			}

			// Object types without a case get a new empty list.
			return validLedLogicTypes;
		}
	}
}
