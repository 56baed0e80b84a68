/*
 * For projects whose original database version is below 1.90.1, walks all control stations with
 * model id 3840. Each child link node is disconnected from its link when that link's owner node
 * has a Processor parent whose enclosure type passes IsPhoenixLightingHub. The project is then
 * saved and the fetched project disposed.
 */
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using VersionSupport = Belridor.Gulliver.Infrastructure.DatabaseFramework.DatabaseVersionManager;

namespace Belridor.Gulliver.DomainObjects.Conversion
{
    internal class UnassignGrafikTSliderFromLink
    {
        /// <summary>
        /// Compared against each control station's ModelInfo.Id.
        /// </summary>
        const ushort GrafikTSliderModelID = 3840;
        /// <summary>
        /// MajorVersion, MinorVersion and ReleaseVersion together form the threshold 1.90.1; only
        /// older projects are touched.
        /// </summary>
        const int MajorVersion = 1;
        const int MinorVersion = 90;
        const int ReleaseVersion = 1;
        public static void Convert(GulliverApplicationId softwareApplicationId, ProductType dbProductType, IDBConversionInformation dbConversionInformation)
        {
            // The version the project had before this conversion, not the current software
            // version.
            var currentProjectOriginalDBVersion = VersionSupport.CurrentProjectOriginalVersion.DBVersion;

            // A field-by-field comparison: 1.89.9 and 1.90.0 pass, 1.90.1 and 2.0.0 do not.
            if (currentProjectOriginalDBVersion.MajorVersion < MajorVersion ||
                (currentProjectOriginalDBVersion.MajorVersion == MajorVersion && currentProjectOriginalDBVersion.MinorVersion < MinorVersion) ||
                (currentProjectOriginalDBVersion.MajorVersion == MajorVersion && currentProjectOriginalDBVersion.MinorVersion == MinorVersion && currentProjectOriginalDBVersion.ReleaseVersion < ReleaseVersion))
            {
                // Control stations must be loaded into the cache before GetAll can return them.
                CacheLoader.CacheLoader.GetAllObjectsOfType(ObjectType.ControlStation);
                ControlStationDevice cs;
                foreach (var item in Cache.GetCache().GetAll(ObjectType.ControlStation))
                {
                    cs = item as ControlStationDevice;
                    if (cs.ModelInfo.Id == GrafikTSliderModelID)
                    {
                        foreach (LinkNode item2 in cs.ChildLinkNodes)
                        {
                            // Link nodes not assigned to any link are left alone.
                            if (item2.LinkAssignedTo != null)
                            {
                                // The owner node of the link decides whether the slider's node is
                                // disconnected.
                                LinkNode owner = item2.LinkAssignedTo.GetOwnerLinkNode();
                                if(owner != null)
                                {
                                    Processor lp = owner.BelridorParent as Processor;
                                    // Disconnects only when the owner's parent is a Processor
                                    // whose enclosure type passes IsPhoenixLightingHub; other
                                    // owners keep their links.
                                    if (lp != null && lp.EnclosureType.IsPhoenixLightingHub())
                                        item2.LinkAssignedTo.Disconnect(item2);
                                }
                            }
                        }
                    }
                }
                // Runs for every qualifying old project, even when no node was disconnected.
                Project.SaveProject(false, true);
                Project.Fetch().Dispose();
            }
        }
    }
}
