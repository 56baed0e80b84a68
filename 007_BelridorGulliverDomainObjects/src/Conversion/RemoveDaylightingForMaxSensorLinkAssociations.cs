/*
 * For Quantum, StandAlone and MyRoom products, finds switch legs that support daylighting and sit
 * in a gain group, but whose associated link's sensors do not cover every sensor of that gain
 * group's daylighting region. Each one is removed from its gain group. Their paths are collected
 * into a single conversion message before the project is saved and the fetched project disposed.
 * It works only on the cache and opens no database connection.
 */
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    // Post conversion utility to log removed daylightable associations
    // This is for 2D15744 where any daylight region link needs to be associated with both sensors associated with the controlstation
    public class RemoveDaylightingForMaxSensorLinkAssociations
    {
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
			//MSCWFPylon + DIM-LS users can have a daylit region that does not have a pylon link (max) associated with it
			if (dbProductType.IsQuantumOrStandAloneOrMyRoomProduct())
			{
				// Switch legs must be loaded into the cache before GetAll can see them.
				CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.SwitchLeg);
				// Sensor1 must always be among the link's sensors, while Sensor2 is required only
				// when the region has one. Example: region sensors S1 and null with link sensors
				// {S1} is kept; region sensors S1 and S2 with link sensors {S1} is selected.
				var switchLegs = Cache.GetCache()
					.GetAll(ObjectType.SwitchLeg)
					.OfType<SwitchLeg>()
					.Where(swl => swl.SupportsDaylighting() &&
					              swl.GainGroupAssignedTo != null &&
					              swl.GetAssociatedLink() != null &&
					              (!swl.GetAssociatedLink().GetAssociatedSensors().Contains(swl.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1) ||
								   (swl.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2 != null && !swl.GetAssociatedLink().GetAssociatedSensors().Contains(swl.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2))));

				if (switchLegs.Any())
				{
					// The message is the localized heading, a blank line, then one switch leg path
					// per line.
					var messageData = new StringBuilder();

					messageData.Append(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ConversionDaylightingRemovedForNonPylonLoads));
					messageData.AppendLine();

					// Each path is appended before its switch leg is unassigned, while the leg
					// still belongs to its gain group.
					foreach (var switchLeg in switchLegs)
					{
						messageData.AppendLine();
						messageData.Append(switchLeg.Path.FullPathWithoutRootArea);
						switchLeg.GainGroupAssignedTo.UnassignDaylightable(switchLeg);
					}

					// The StringBuilder object itself, not a string, is stored under key "1".
					var messageContent = new System.Collections.Generic.Dictionary<string, object>{{"1", messageData}};
					DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.RemovedRegionsForNonPylonSwitchLegs, messageContent);
					// Reached only when at least one switch leg was unassigned.
					Project.SaveProject(false, true);
					Project.Fetch().Dispose();
				}
			}
		}
    }
}
