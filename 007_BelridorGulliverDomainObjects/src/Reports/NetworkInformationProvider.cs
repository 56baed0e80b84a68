/*
 * Answers, from the current project's enclosures, processors and Quantum license state, which
 * lighting-control systems a project holds and which network sections a report should show. Each
 * check reads live state from Project.Fetch or QuantumLicenseManager.Instance on every call, with
 * nothing cached, and the combined checks call the single-system checks again as needed. The
 * Is...Project questions and the ...ShownInReport questions differ: IsQuantumProject also counts a
 * Quantum processor reported by the license manager, while the MyRoom network is never shown.
 */
using System;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.ReportingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.DomainObjects.Reports
{
    public class NetworkInformationProvider
    {
        /// <summary>
        /// This function would return true if the project contains Quantum systems
        /// </summary>
        /// <returns></returns>
        public static bool IsQuantumProject()
        {
            return IsQuantumNetworkShownInReport() || QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor;
        }

        /// <summary>
        /// This function would return true if the project contains either MyRoom systems
        /// </summary>
        /// <returns></returns>
        public static bool IsMyRoomProject()
        {
            return IsMyRoomNetworkShownInReport();
        }

        /// <summary>
        /// This function would return true if the project contains LTE Modems
        /// </summary>
        /// <returns></returns>
        public static bool HasLTEModem()
        {
            // The count comes from the license manager, not from the project's enclosures.
            return (QuantumLicenseManager.Instance.LTEModemCount) > 0;
        }

        /// <summary>
        /// This function would return true if the project contains Vive systems
        /// </summary>
        /// <returns></returns>
        public static bool IsViveProject()
        {
            return QuantumLicenseManager.Instance.IsProjectContainsViveProcessor;
        }

        /// <summary>
        /// This function would return true if the project contains Limelight systems
        /// </summary>
        /// <returns></returns>
        public static bool IsLimelightProject()
        {
            // True when any enclosure under the root area has a model that counts as a Limelight
            // gateway; a project without enclosures gives false.
            return Project.Fetch().GetRootArea().GetAllEnclosures().Any(enc => enc.ModelInfo.IsLimelightGateway());
        }

        /// <summary>
        /// This function would return true if the project contains Oblania systems
        /// </summary>
        /// <returns></returns>
        public static bool IsOblaniaProject()
        {
            return Project.Fetch().GetRootArea().GetAllEnclosures().Any(enc => enc.ModelInfo.IsOblaniaHub());
        }

        /// <summary>
        /// This function would return true if the project contains more than one of Limelight, Oblania, Quantum or Vive systems
        /// </summary>
        /// <returns></returns>
        public static bool IsEnterpriseVueProject(bool includeLimelight = true, bool includeOblania = true)
        {
            // Excluded systems count as absent. The project qualifies when at least two of
            // Limelight, Oblania, Quantum and Vive are present: for example Oblania plus Vive gives
            // true, while Quantum alone gives false.
            bool isLimelightProject = includeLimelight && IsLimelightProject();
            bool isOblaniaProject = includeOblania && IsOblaniaProject();

            if ((isLimelightProject && (IsQuantumProject() || IsViveProject() || isOblaniaProject)) 
                || (isOblaniaProject && (IsQuantumProject() || IsViveProject())) 
                || (IsQuantumProject() && IsViveProject()))
            {
                return true;
            }

            return false;
        }

        public static bool IsQuantumNetworkShownInReport()
        {
            // If there is atleast one Quantum Processor then only show Quantum network            
            if (Project.Fetch().GetRootArea().GetAllEnclosures().Any(enclosure => enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.VueEnclosureType || enclosure.ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.VueRequiredDevicesEnclosureType))
            {
                // A Vue enclosure counts for Quantum unless the project has a Vive processor and
                // no Quantum processor; with both processor kinds, or with neither, it counts.
                if (!QuantumLicenseManager.Instance.IsProjectContainsViveProcessor || QuantumLicenseManager.Instance.IsProjectContainsQuantumProcessor)
                {
                    return true;
                }
            }

            // If any Quantum Software license is selected then show Quantum network            
            if ((QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumRemoteExcludingMobility) != 0 || 
                (QuantumLicenseManager.Instance.SelectedRentaTiawareLicenses & RentaTiawareLicenseType.QuantumMyWayWithRemote) == RentaTiawareLicenseType.QuantumMyWayWithRemote)
            {
                // Reached when any bit of QuantumRemoteExcludingMobility is selected, or when
                // every bit of QuantumMyWayWithRemote is selected.
                return true;
            }

            // Without Vue enclosures or matching licenses, Quantum is still shown when Quantum
            // processors sit under more than one distinct BelridorParent, or when any of them has
            // BACnet enabled or lies in an area whose MultiplierCount exceeds 1.
            var quantumProcessors = Project.Fetch().GetRootArea().GetAllProcessors().Where(processor => processor.ParentEnclosureType.IsQuantumProcessor());

            if (quantumProcessors.Select(p => p.BelridorParent).Distinct().Count() > 1 
                || quantumProcessors.Any(proc=> proc.IsBACnetEnabled || ((Area)proc.GetAncestorObject(ObjectType.Area)).MultiplierCount > 1))
            {
                return true;
            }
        
            return false;
        }

        public static bool IsMyRoomNetworkShownInReport()
        {
            // Always false, so IsMyRoomProject is always false too.
            return false;
        }

        public static bool IsViveVueNetworkShownInReport()
        {
            // Vive Vue is shown only when the project has a Vive processor and the Vive Vue
            // license is selected.
            if (QuantumLicenseManager.Instance.IsProjectContainsViveProcessor && QuantumLicenseManager.Instance.IsViveVueLicenseSelected)
            {
                return true;
            }

            return false;
        }

        public static bool IsLimelightEthernetNetworkShownInReport()
        {
            // Ethernet counts Limelight gateway enclosures that are not cellular gateways, while
            // the cellular check counts only cellular gateways, so a project with both kinds shows
            // both networks.
            if (Project.Fetch().GetRootArea().GetAllEnclosures().Any(enclosure => enclosure.ModelInfo.IsLimelightGateway() && !enclosure.IsLimelightCellularGateway()))
            {
                return true;
            }

            return false;        
        }

        public static bool IsLimelightCellularNetworkShownInReport()
        {
            if (Project.Fetch().GetRootArea().GetAllEnclosures().Any(enclosure => enclosure.IsLimelightCellularGateway()))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This function will return true if the specified system is part of this project
        /// </summary>
        /// <returns></returns>
        public static bool IsEnterpriseVueShownInReport(bool includeLimelight = true, bool includeOblania = true)
        {
            // Unlike IsEnterpriseVueProject, one system is enough here: any shown Quantum, Vive
            // Vue or Limelight network, or any Oblania hub, returns true.
            if (IsQuantumNetworkShownInReport() ||
                IsViveVueNetworkShownInReport() ||
                (includeLimelight && (IsLimelightCellularNetworkShownInReport() || IsLimelightEthernetNetworkShownInReport())) ||
                (includeOblania && IsOblaniaProject()))
            {
                return true;
            }

            return false;
        }
    }
}
