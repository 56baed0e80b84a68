/*
 * Extends the project domain object with shade-type compatibility checks, a round trip of the
 * project's identity through ProjectInstanceData, and an integrity-fix hook.
 * GetCompatibleShadeType looks first at existing non-manual shade fixtures and then at shade
 * switch legs that have fixture assignments, so a new external shade takes on whichever external
 * type is already in use. CanAddShadeWithGivenShadeType counts existing fixtures and shade groups
 * whose type cannot be mixed with the requested one, leaving out the object being edited.
 * GetInstanceData and SetInstanceData carry the name, identifiers, on-premises flag and place
 * identifier out of and back into the project.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel.Design;
using System.Data;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.ApplicationData;
using Belridor.Gulliver.DomainObjects.Database;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Installer;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;
using Belridor.Gulliver.CyteMex;
using Convert = System.Convert;
using CultureInfo = System.Globalization.CultureInfo;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        /// <summary>
        /// Resolves the logger from the shared logging registry on each access rather than holding
        /// it in a field.
        /// </summary>
        private static ILogger<Project> Log => BelridorLogging<Project>.Log;

        /// <summary>
        /// Returns the external shade type already used in the project when one is asked for, so
        /// both external variants are not mixed; any other type, or a project with no matching
        /// shade, returns the input unchanged.
        /// </summary>
        public ShadeType GetCompatibleShadeType(ShadeType shadeType)
        {
            // Only the two external shade types are remapped.
            if (shadeType == ShadeType.ExternalShade || shadeType == ShadeType.ExternalShade_2)
            {
                // FirstOrDefault runs at once, so both this scan and the switch-leg scan below
                // always run, even when a fixture is found; each yields null when nothing matches.
                var shadeFixture = GetShadeFixtures().OfType<ShadeFixture>().FirstOrDefault(sf => { return (!sf.ShadeCommunicationType.IsManualShade() && (sf.ShadeType == ShadeType.ExternalShade_2 || sf.ShadeType == ShadeType.ExternalShade)); });
                // Switch legs with no child fixture assignments are skipped, so an empty shade
                // zone never decides the type.
                var shadeZone = GetRootArea().GetAllSwitchLegs().OfType<ShadeSwitchLeg>().FirstOrDefault(swlg => { return swlg.ChildFixtureAssignments.Any() && (!swlg.ShadeCommunicationType.IsManualShade() && (swlg.ShadeType == ShadeType.ExternalShade_2 || swlg.ShadeType == ShadeType.ExternalShade)); });
                // A fixture takes priority over a zone, for example a request for ExternalShade
                // with an existing ExternalShade_2 fixture returns ExternalShade_2.
                if (shadeFixture != null)
                {
                    shadeType = shadeFixture.ShadeType;
                }
                else if(shadeZone != null)
                {
                    shadeType = shadeZone.ShadeType;
                }
            }
            return shadeType;
        }

        /// <summary>
        /// Answers whether a shade of the given type may join the project; currentObj is excluded
        /// from both scans so an object is never counted as conflicting with itself when its own
        /// type is being changed.
        /// </summary>
        internal bool CanAddShadeWithGivenShadeType(ShadeType shadeType, ShadeCommunicationType shadeCommunicationType, IDomainObject currentObj = null)
        {
            bool canAddShade = true;
            // Manual communication skips the queries entirely and always returns true.
            if (!shadeCommunicationType.IsManualShade())
            {
                // Reads the project through Fetch() rather than this, and builds a lazy query that
                // runs only when counted below.
                var shadeFixturesWithDifferntShadeType = Fetch().GetShadeFixtures().OfType<ShadeFixture>().Where(sf => !sf.Equals(currentObj) && !DomainObjectUtilities.CanShadeTypeBeMixed(sf, shadeType));
                // A group counts only if it has an assigned fixture that is not user defined; only
                // the first assigned fixture is tested, and it is cast to ShadeFixture for the mix
                // check.
                var shadeGroupsWithDifferentShadeType = Fetch().GetRootArea().GetAllShadeGroups().Where(shadeGRP => !shadeGRP.Equals(currentObj) && shadeGRP.AssignedFixture.Count > 0 && !shadeGRP.AssignedFixture[0].IsUserDefined && !shadeGRP.AssignedFixture[0].Equals(currentObj) && !DomainObjectUtilities.CanShadeTypeBeMixed((ShadeFixture)shadeGRP.AssignedFixture[0], shadeType));
                // Any single conflict blocks the add, for example one fixture and zero groups
                // gives 1 + 0 = 1, so the result is false.
                canAddShade = shadeFixturesWithDifferntShadeType.Count() + shadeGroupsWithDifferentShadeType.Count() == 0 ? true : false;
            }
            return canAddShade;
        }

        /// <summary>
        /// OnPremPlaceXid is null when Fetch() on the on-premises details returns null.
        /// </summary>
        public ProjectInstanceData GetInstanceData()
        {
            return new ProjectInstanceData()
            {
                Id = this.Id,
                Name = this.Name,
                XId = this.Xid,
                ObjectType = this.ObjectType,
                Guid = this.Guid,
                IsOnPremProject = IsOnPremProject,
                OnPremPlaceXid= OnPremIntegrationDetails.Fetch()?.PlaceXID
            };
        }

        /// <summary>
        /// Id and ObjectType from the snapshot are not written back, and the Guid goes straight to
        /// its backing field.
        /// </summary>
        public void SetInstanceData(ProjectInstanceData instanceData)
        {
            this.Name = instanceData.Name;
            this.globalUniqueIdentifier = instanceData.Guid;
            this.Xid = instanceData.XId;
            this.IsOnPremProject = instanceData.IsOnPremProject;
            // The place record is replaced only for an on-premises project with a non-empty XID;
            // otherwise any existing record is left as it is.
            if(instanceData.IsOnPremProject && !string.IsNullOrEmpty(instanceData.OnPremPlaceXid))
            {
                // The existing record is deleted before a new one carrying the incoming XID is
                // written.
                OnPremIntegrationDetails.Delete();
                OnPremIntegrationDetails oPremIntegrationDetails = new OnPremIntegrationDetails();
                oPremIntegrationDetails.PlaceXID = instanceData.OnPremPlaceXid;
                oPremIntegrationDetails.Write();
            }

        }
        
        /// <summary>
        /// Delegates association repair to the shared resolver and returns the issues it reports.
        /// </summary>
        public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
        }

        /// <summary>
        /// Groups six fixture-family flags; as a struct with public fields, each flag defaults to
        /// false and each copy is independent.
        /// </summary>
        private struct SupportedFixtures
        {
            public bool isLedFixtureSupported;
            public bool isEcosystemEmbeddedFixtureSupported;
            public bool isBelridorFixtureSupported;
            public bool isLSIFixtureSupported;
            public bool isLedClassicFixtureSupported;
            public bool isLimelightFixtureSupported;
        }
    }
}
