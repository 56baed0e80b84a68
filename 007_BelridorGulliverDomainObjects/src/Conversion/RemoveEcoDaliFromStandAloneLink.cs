/*
 * Removes every enclosure device with model id 3596 from the DALI link it is assigned to, but only
 * when a SQL resource script reports that this is needed. Devices are grouped by the first DALI
 * link found for each. Devices with no DALI link are dropped. Unassignment runs with auto save
 * held off. Afterwards one conversion message is added, the project is saved and the fetched
 * project disposed.
 */
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    //1.140.2 - ECODali to DALI converter is not supported anymore as DALI converter is activated.This utility will remove the assignments of ECODALI Converter from all the StandaloneDaliLink's.
    public class RemoveEcoDaliFromStandAloneLink
    {
        /// <summary>
        /// A full resource name, unlike the prefix-only constants in the other steps.
        /// </summary>
        private const string SQLSERVER_SCRIPT_PATH = "Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.PostConversionScripts.RemoveEcoDaliFromStandAloneLink.sql";
        /// <summary>
        /// Compared against each enclosure device's ModelInfo.Id.
        /// </summary>
        private const uint EcoDaliConverterModelInfoId = 3596;
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            using (dbConversionInformation.CreateNewOpenConnectionWithOptionalTransaction())
            {
                // A false result skips the cache work, the message and the save.
                if (ConversionUtilities.ExecuteResourceAsScriptWithReturn(dbConversionInformation, RemoveEcoDaliFromStandAloneLink.SQLSERVER_SCRIPT_PATH))
                {
                    CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.EnclosureDevice);
                    // Only the first DALI link of each device becomes its group key, so a device
                    // assigned to two DALI links stays on the second. The group with a null key,
                    // holding devices with no DALI link, is removed.
                    var ecoDaliConvertersGroupedByLink = Cache.GetCache()
                          .GetAll(ObjectType.EnclosureDevice)
                          .OfType<EnclosureDevice>()
                          .Where(device => device.ModelInfo.Id == EcoDaliConverterModelInfoId)
                          .GroupBy(device => device.GetLinksAssignedTo().FirstOrDefault(link => link.LinkInfo.LinkType == LinkType.Dali))
                          .Where(group => group.Key != null);

                    // Auto save is held off for the unassign loop by the block from DisableBlock;
                    // the explicit save comes after the block ends.
                    using (AutoSaveManager.Instance.DisableBlock()) //remove eco/dali converters
                    {
                        foreach (var group in ecoDaliConvertersGroupedByLink)
                        {
                            // Each device in the group is unassigned from the link that is the
                            // group's key.
                            group.ForEach(device => {group.Key.UnassignFromLink(device); });                       

                        }
                    }

                    // The message is added whenever the script returned true, even when the cache
                    // held no matching converter.
                    var messageContent = new System.Collections.Generic.Dictionary<string, object>{ {"1", BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ECODALINotSupportedWithStandAloneDaliLink) }};
                    DatabaseVersionManager.ProjectConversionMessageStore.AddMessages(ConversionMessageType.RemoveEcoDaliFromStandAloneLink, messageContent);
                    Project.SaveProject(false, true);
                    Project.Fetch().Dispose();
                }
            }
        }
    }
}
