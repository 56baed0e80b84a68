/*
 * Saves the project's own settings and gives access to, and creation of, its child objects.
 * WriteProperties pushes the project's settings one by one into an IWriter, then has the attached
 * detail objects save themselves; a deleted project writes only its Id. Most other members hand
 * off to child lists (Domains, ChildFixtures, ChildNaturalShows and the like), returning either
 * read-only snapshots or observable views. The creation methods run a command that returns the
 * project and then take the new child from the end of the matching list, so they depend on the
 * command appending it. Root-area lookups depend on the configured product type and on the first
 * domain existing, while private helpers fill in the default emitter channel configs, day/night
 * shows and dim curves.
 */
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Interfaces;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.Common;
using System.Drawing.Imaging;
using System.Linq;
using System.ServiceModel.Description;
using System.Text;
using ModelInfoBase = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfoObjectBase;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contains all the logic for the Project objects
    /// </summary>
    public partial class Project : ProjectDomainObjectBase, ICustomWordDictionary, IGloballyUniquelyIdentifiable, IBelridorCloudSyncable, IInstanceDataProvider<ProjectInstanceData>
    {
        #region Database Read/Write

        /// <summary>
        /// Writes the specific object data to the new database
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            // Id is written before the deletion check, so a deleted project still writes its key
            // while every other column is skipped.
            writer.Write("Id", Id);

            if (IsDeleted)
                return;

            writer.Write("WhereUsedId", GetWhereUsedId());
            writer.Write("ObjectType", (ushort)ObjectType);
            // A project sits at the top of the hierarchy, so its parent id is written as 0 and the
            // parent type repeats the project's own type.
            uint parentid = 0;
            writer.Write("ParentId", parentid);
            writer.Write("ParentType", (ushort)ObjectType);
            // The design revision is always written as 1, whatever the project's state.
            ushort designRevision = (ushort)1;
            writer.Write("DesignRevision", designRevision);
            writer.Write("DatabaseRevision", DatabaseRevision);
            writer.Write("SortOrder", SortOrder);
            writer.Write("Guid_Database", Guid);
            // Two GUIDs are stored: the database GUID, and the processor GUID that GuidManager
            // derives from it.
            writer.Write("Guid_Processor", GuidManager.Instance.GetGuidForNetowrk(Guid));
            writer.Write("LastTweakTimestamp", lastTweakTimestamp);

            writer.Write("Name", Name);
            writer.Write(UserIdProperty, UserID);

            // SelectedState and TimeZone (below) are read without a null check, so both must be
            // set before a save or the write throws partway through.
            writer.Write("SelectedStateID", SelectedState.Id);

            writer.Write("SelectedCityName", GetSelectedCityName());

            writer.Write("Latitude", Latitude);
            writer.Write("Longitude", Longitude);
            writer.Write("TimeZoneID", TimeZone.Id);
            writer.Write("CurrentIntegrationIdTemplateType", (byte)currentIntegrationIdTemplateType);
            writer.Write("ProjectType", (byte)ProjectType);
            writer.Write("ProjectPhase", ProjectPhase.Code);
            writer.Write("ReCalculateDeviceNumbering", reCalculateDeviceNumbering);

            writer.Write(RFIIDPRoperty, RFIID);
            writer.Write("PlaceFirstSystemName", PlaceFirstSystemName);
            writer.Write(DateOfRequestPRoperty, DateOfRequest);
            writer.Write(RequestReplyDatePRoperty, RequestReplyDate);

            // The product type comes from the global configuration, not from a project field, so
            // the saved value follows the application that does the save.
            writer.Write("ProductType", (byte)GulliverConfiguration.Instance.ProductType);

            // Convert.ToByte throws OverflowException if a value falls outside 0 to 255, which
            // would stop the save after the columns already written.
            writer.Write("MostCommonVoltage", Convert.ToInt32(MostCommonVoltage));
            writer.Write("MostCommonAmperage", Convert.ToByte(MostCommonAmperage));
            writer.Write("AlternateVoltage", Convert.ToInt32(AlternateVoltage));
            writer.Write("AlternateAmperage", Convert.ToByte(AlternateAmperage));
            writer.Write("TransformerPlug", Convert.ToByte(TransformerPlug));
            writer.Write("RfProductFrequency", Convert.ToByte(RfProductFrequency));
            writer.Write("LineFrequency", Convert.ToByte(LineFrequency));

            writer.Write("WarrantyDurationMapID", StartupWarrantyAndDurationInfo.Id);
            writer.Write("MaintenanceAndServicePlanID", Convert.ToInt32(MaintenanceAndServicePlanType));
            writer.Write("MaintenanceAndServiceDuration", MaintenanceAndServiceDuration);
            writer.Write("AddOnServiceTypeID", Convert.ToInt32(AddOnServiceType));
            writer.Write("ServiceResponseTimeID", Convert.ToInt32(ServiceResponseTimeType));
            writer.Write("AnnualMaintenanceVisit", AnnualMaintenanceVisit);
            // The same visit value is written twice, the second time converted to bool for the
            // processor column; Convert.ToBoolean gives false only for a false or zero value.
            writer.Write("AnnualMaintenanceVisit_Processor", Convert.ToBoolean(AnnualMaintenanceVisit));

            writer.Write("IsProratedYearsSelected", IsProratedYearsSelected);

            writer.Write("IsDemoProject", Convert.ToByte(this.DemoModeStatus));

            writer.Write("TemperatureUnits", Convert.ToByte(TemperatureUnits));

            writer.Write("DocumentRevision", DocumentRevision);
            writer.Write("IsNetworkByBelridor", IsNetworkByBelridor);
            
            // Major and minor are narrowed to byte, build and revision to ushort. Version reports
            // missing parts as -1, which Convert.ToUInt16 rejects, so GetGUIVersion must return a
            // four-part version with values in range.
            Version version = GetGUIVersion();
            writer.Write("GUIMajor", Convert.ToByte(version.Major));
            writer.Write("GUIMinor", Convert.ToByte(version.Minor));
            writer.Write("GUIBuild", Convert.ToUInt16(version.Build));
            writer.Write("GUIRevision", Convert.ToUInt16(version.Revision));

            // The database major and minor come from BuildInfo, but the build column always
            // receives the constant 13.
            writer.Write("DBMajor", Convert.ToByte(BuildInfo.Major));
            writer.Write("DBMinor", Convert.ToByte(BuildInfo.Minor));
            writer.Write("DBBuild", Convert.ToByte(13));

            writer.Write("SwitchCommand", SwitchCommand);
            writer.Write("IsConnectEnabled", IsConnectEnabled);

            writer.Write(BACNetScaleFactorPropertiesName, bacnetScaleFactor);

            writer.Write("MyProjectsProjectId", MyProjectsProjectId);
            writer.Write("MyProjectsRequestId", MyProjectsRequestId);
            writer.Write("IsProcessorAutoFirmwareUpgradeEnabled", IsProcessorAutoFirmwareUpgradeEnabled);

            // TEN-36806 - Smart Log Configuration and Data Collection
            writer.Write("LoggingEndTime", loggingEndTime);
            // HoursLogged is saved as its string form, not as a number.
            writer.Write("HoursLogged", HoursLogged.ToString());

            // This column and the one below always receive Guid.Empty, whatever the project holds.
            writer.Write(MyProjectsGuidPropertyName, Guid.Empty); // Unused and planned to be removed in the future release.    

            writer.Write(MyProjectsSolutionOptionGuidPropertyName, Guid.Empty); // Unused and planned to be removed in the future release.

            // The timestamp column always gets a fixed empty string here.
            writer.Write(MyProjectsModifiedAtTimeStampPropertyName, "");
            writer.Write("Xid", Xid);

            writer.Write("SuppressNotificationsForUnactivatedDevices", SuppressNotificationsForUnactivatedDevices);

            // The detail objects save themselves through their own Write, not through this writer.
            // They are skipped when their backing field was never filled.
            if (placeIntegrationDetails != null)
            {
                PlaceIntegrationDetails.Write();
            }

            if (cloudSyncableObjectDetails != null)
            {
                cloudSyncableObjectDetails.Write();
            }

            // The quotation details write into the same writer, and no null check is made on them.
            ProjectQuotationDetails.WriteProperties(writer);

            // My-project details are written only when they are dirty. The flag is cleared after
            // the write, so later saves skip them until they change again; if Write throws, the
            // flag stays set and the next save tries again.
            if (myProjectDetails != null && myProjectDetails.NeedSave)
            {
                myProjectDetails.Write();
                myProjectDetails.NeedSave = false;
            }
        }

        #endregion Database Read/Write

        #region Domain List

        /// <summary>
        ///  Returns a readonly collection of Domains
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Domain> GetDomains()
        {
            // A read-only view of the domain list; callers cannot add or remove domains through
            // it.
            return Domains.GetContents();
        }

        /// <summary>
        /// Return all PegasusLinks in the project
        /// </summary>
        /// <returns></returns>
        public IEnumerable<PegasusLink> GetPegasusLinks()
        {
            // Joins each domain's links in domain order. The query is lazy, so it runs each time
            // the result is enumerated.
            return GetDomains().SelectMany(d => d.GetPegasusLinks());
        }

        /// <summary>
        /// Return all Links of CCA in the project
        /// </summary>
        /// <returns></returns>
        public IEnumerable<Link> GetCcaLinks()
        {
            // Only the links of the root-area parent are searched, and which object that is
            // depends on the product type (see GetRootAreaParent).
            return GetRootAreaParent().GetLinks().Where(l => l.IsCcaLink);
        }

        /// <summary>
        /// Resets the network credentials for all Pegasus links in the project.
        /// </summary>
        public void ResetCCXNetworkCredentials()
        {
            // Each link is reset in turn, and the message is logged only after all of them finish;
            // an exception on one link skips the rest and the log.
            GetPegasusLinks().ForEach(pegasusLink => { pegasusLink.ResetLinkDetails(); });
            Log.LogInformation("Finish resetting CCX network credentials for all Pegasus links in the project");
        }

        #endregion Domain List

        /// <summary>
        /// Returns a readonly collection of PowerOnStates
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<PowerOnState> GetPowerOnStates()
        {
            // Returns a snapshot of the power-on states, not a live view.
            return ChildPowerOnStates.GetContents();
        }

        /// <summary>Observable read only copy access list to domains.</summary>
        /// <value>The observable domains.</value>
        public BelridorObservableReadOnlyCollection<Domain> ObservableDomains => Domains.GetObservableContents();

        /// <summary>  Gets a Belridor observable read only collection of NaturalShows  </summary>
        /// <value>  The observable natural shows.  </value>
        public BelridorObservableReadOnlyCollection<NaturalShow> ObservableNaturalShows => ChildNaturalShows.GetObservableContents();

        #region Content Template

        /// <summary>
        /// Returns a snapshot of the content templates; use ObservableContentTemplates to get
        /// change notifications.
        /// </summary>
        public ReadOnlyCollection<ContentTemplate> GetContentTemplates()
        {
            return ChildContentTemplates.GetContents();
        }

        public BelridorObservableReadOnlyCollection<ContentTemplate> ObservableContentTemplates =>
            ChildContentTemplates.GetObservableContents();

        /// <summary>
        /// The name goes straight to the child list's AddNew, which creates and attaches the
        /// template.
        /// </summary>
        public ContentTemplate AddNewContentTemplate(string name)
        {
            return ChildContentTemplates.AddNew(name);
        }

        #endregion Content Template

        /// <summary>
        /// Returns a readonly collection of Dimcurves
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<DimCurve> GetChildDimCurves()
        {
            return ChildDimCurves.GetContents();
        }

        /// <summary>
        /// Gets the observable dim curves.
        /// </summary>
        /// <value>The observable dim curves.</value>
        public BelridorObservableReadOnlyCollection<DimCurve> ObservableDimCurves => ChildDimCurves.GetObservableContents();

        /// <summary>
        /// Adds a contact whose name is the localized installer tab header, passing true as the
        /// second argument to AddNew.
        /// </summary>
        internal ContactInformation AddPrimaryInstallerContactInformation()
        {
            return ChildContactInformations.AddNew(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PrimaryInstallerInfoTabHeader, null), true);
        }

        /// <summary>
        /// Fills the emitter channel config list: first one entry per dual CCT config, then one per
        /// distinct universal controller ID, each with its CCT mixing strategy.
        /// </summary>
        private EmitterChannelConfigList AddEmitterChannelConfig()
        {
            //Initialize dimmerChannelConfigList Table
            foreach (DualCCTConfigInfo dualCCTConfigInfo in DualCCTConfigInfo.DualCCTConfigInfoList)
            {
                ChildEmitterChannelConfigs.AddNew(dualCCTConfigInfo.Id, ChannelConfig.DualCCTConfig, dualCCTConfigInfo.CctMixingStrategy);
            }
            //FOR GULL-5994 Adding Entry for European Dual CCT Controller
            //doing this in a separate for loop to keep clean way for display
            foreach (UniversalChannelConfigInfo universalChannelConfigInfo in UniversalChannelConfigInfo.UniversalChannelConfigInfoList.DistinctBy(channelConfigInfo => channelConfigInfo.UniversalChannelConfigControllerID))
            {
                // DistinctBy keeps the first entry for each controller ID, so only that entry's
                // mixing strategy is used. For example, if two entries share one controller ID,
                // only one config is added, from the first of them.
                ChildEmitterChannelConfigs.AddNew(universalChannelConfigInfo.UniversalChannelConfigControllerID, ChannelConfig.UniversalChannelConfig, universalChannelConfigInfo.CctMixingStrategy);
            }
            // Returns the same list field it filled, not a copy.
            return ChildEmitterChannelConfigs;
        }

        /// <summary>
        /// Runs only for the DesignPlus product type. Each show is added only if no show uses its
        /// template ID yet, so calling this again adds nothing.
        /// </summary>
        private void SetupDayNightModeShows()
        {
            if (GulliverConfiguration.Instance.ProductType == ProductType.DesignPlus)
            {
                // 201 = Night mode Show 
                if (!ChildNaturalShows.Any(show => show.NaturalShowTemplateID == 201))
                {
                    AddNewBasicNaturalShow(201);
                }

                // 202 = Emergency mode Show
                if (!ChildNaturalShows.Any(show => show.NaturalShowTemplateID == 202))
                {
                    AddNewBasicNaturalShow(202);
                }

                // 203 = EmergencyLightingOn Show
                if (!ChildNaturalShows.Any(show => show.NaturalShowTemplateID == 203))
                {
                    AddNewBasicNaturalShow(203);
                }
            }
        }

        private void AddWarmDimCurveObjects()
        {
            // Replaces the field with a new list and fetches its contents; any list held before is
            // dropped.
            childDimCurves = new DimCurveList(this, "ChildDimCurves");
            childDimCurves.Fetch();
        }

        /// <summary>
        /// Creates a new Domain in the project and adds the domain to the children
        /// </summary>
        /// <returns></returns>
        public Domain AddNewDomain()
        {
            // Creates the domain through the domain list and returns it, already attached.
            return Domains.AddNew();
        }

        /// <summary>
        /// Inserts a new domain at the specified index 
        /// </summary>
        /// <param name="index">The index at which to add the new domain</param>
        /// <returns></returns>
        public Domain InsertNewDomain(int index)
        {
            // The list decides how an out-of-range index is handled.
            return Domains.InsertNew(index);
        }

        /// <summary>
        /// Adds a domain to the project
        /// </summary>
        /// <param name="item"></param>
        public void AddDomain(Domain item)
        {
            // Attaches an existing domain object instead of creating one.
            Domains.Add(item);
        }

        /// <summary>
        /// Add a domain at the specified index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        public void InsertDomain(int index, Domain item)
        {
            Domains.Insert(index, item);
        }

        /// <summary>
        /// Create a new natural show in the project and add the show to the children.
        /// </summary>
        /// <returns></returns>
        public NaturalShow AddNewBasicNaturalShow(uint? naturalShowTemplateId = null)
        {
            // The command returns the project, and the new show is taken as the last item in
            // ChildNaturalShows; a null template ID leaves the choice of template to the command.
            Project project = (Project)new AddNewBasicNaturalShowCommand(this, naturalShowTemplateId).Execute();
            return project.ChildNaturalShows[project.ChildNaturalShows.Count - 1];
        }

        /// <summary>
        /// Create a new Natural Show in the project and add the Natural Show to the children.
        /// </summary>
        /// <returns></returns>
        public NaturalShow AddNewNaturalShow()
        {
            // Same pattern as above, using the generic add-child command with the NaturalShow
            // object type.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.NaturalShow).Execute();
            return project.ChildNaturalShows[project.ChildNaturalShows.Count - 1];
        }

        public NaturalShow AddNewNaturalShow(string name)
        {
            Project project = (Project)new AddNewChildCommand(this, ObjectType.NaturalShow, name).Execute();
            return project.ChildNaturalShows[project.ChildNaturalShows.Count - 1];
        }

        /// <summary>
        /// Inserts a new NaturalShow into the project at the specified location.
        /// </summary>
        /// <param name="index">The location to insert the new natural show.</param>
        /// <param name="name"> Name of the new NaturalShow</param>
        /// <returns></returns>
        public NaturalShow InsertNewNaturalShow(int index, string name)
        {
            // The index and name are passed to the command, which handles the insert.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.NaturalShow, name, index).Execute();
            return project.ChildNaturalShows[index];
        }

        /// <summary>
        /// Create a new PowerOnState in the project and add the PowerOnState to the children.
        /// </summary>
        /// <returns></returns>
        public PowerOnState AddNewPowerOnState()
        {
            // Creates the power-on state through the generic command and returns the last item in
            // ChildPowerOnStates.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.PowerOnState).Execute();
            return project.ChildPowerOnStates[project.ChildPowerOnStates.Count - 1];
        }

        /// <summary>
        /// Gets the Root area for hierachy
        /// </summary>
        /// <returns></returns>
        public Area GetRootArea()
        {
            // Relies on GetRootAreaParent, so it has the same need for a first domain.
            return GetRootAreaParent().RootArea;
        }

        public IRootAreaParent GetRootAreaParent()
        {
            // In processor-system hierarchies, the root parent is the first processor system of
            // the first domain; otherwise it is the first domain itself. Either way, an empty list
            // throws.
            if (GulliverConfiguration.Instance.ProductType.IsProcessorSystemBasedHierarchy())
            {
                return this.GetDomains()[0].GetChildProcessorSystems()[0];
            }
            return this.GetDomains()[0];
        }

        /// <summary>
        /// Returns a readonly collection of Fixtures
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Fixture> GetFixtures()
        {
            // Returns a snapshot of all fixtures, shade fixtures included.
            return ChildFixtures.GetContents();
        }

        public BelridorObservableReadOnlyCollection<Fixture> ObservableFixtures => ChildFixtures.GetObservableContents();

        /// <summary>
        /// Returns a readonly collection of Fixtures where ObjectType is not ShadeFixture 
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Fixture> GetNonShadeFixtures()
        {
            // Builds a new list on each call, so the result is a fixed snapshot that does not
            // follow later fixture changes.
            return new ReadOnlyCollection<Fixture>(ChildFixtures.Where(fixture => !fixture.ObjectType.IsShadeFixture()).ToList());
        }

        /// <summary>
        /// Returns a readonly collection of Fixtures where ObjectType is ShadeFixture
        /// </summary>
        /// <returns></returns>
        public ReadOnlyCollection<Fixture> GetShadeFixtures()
        {
            // The opposite filter of GetNonShadeFixtures; between them, the two calls cover every
            // fixture exactly once.
            return new ReadOnlyCollection<Fixture>(ChildFixtures.Where(fixture => fixture.ObjectType.IsShadeFixture()).ToList());
        }

        /// <summary>
        /// Create a new fixture in the project and add the fixture to the children.
        /// </summary>
        /// <returns></returns>
        public Fixture AddNewFixture()
        {
            // Uses the same command-then-take-last pattern as the other creation methods.
            Project project = (Project)new AddNewChildCommand(this, ObjectType.Fixture).Execute();
            return project.ChildFixtures[project.ChildFixtures.Count - 1];
        }

        /// <summary>
        /// Create a new fixture in the project and add the fixture to the children with the name specified.
        /// </summary>
        /// <param name="name">The name of the fixture</param>
        /// <returns></returns>
        public Fixture AddNewFixture(string name)
        {
            Project project = (Project)new AddNewChildCommand(this, ObjectType.Fixture, name).Execute();
            return project.ChildFixtures[project.ChildFixtures.Count - 1];
        }

        public Fixture AddNewFixture(LoadType loadtype)
        {
            // Defaults from preferences are applied after the load type is set, so they act on the
            // fixture with its final load type.
            Fixture fixture = AddNewFixture();
            fixture.LoadType = loadtype;
            InitializeFixtureDefaultValuesFromPreference(fixture);
            return fixture;
        }

        /// <summary>
        /// Create a new fixture in the project and add the fixture to the children with the load type and name specified.
        /// </summary>
        /// <param name="loadtype">The loadtype.</param>
        /// <param name="name">The name of the fixture</param>
        /// <returns></returns>
        public Fixture AddNewFixture(LoadType loadtype, string name)
        {
            // Same order as the overload above: name at creation, then load type, then preference
            // defaults.
            Fixture fixture = AddNewFixture(name);
            fixture.LoadType = loadtype;
            InitializeFixtureDefaultValuesFromPreference(fixture);
            return fixture;
        }

        /// <summary>
        /// Gets the default new fixture name, given the default fixture name
        /// </summary>
        /// <param name="fixtureName"></param>
        /// <returns></returns>
        public string GetDefaultNewFixtureName(string fixtureName)
        {
            // For these product types the given name is ignored, and the next free zone name is
            // built from the localized new-light string; any other product type gets the given
            // name back unchanged.
            if (GulliverConfiguration.Instance.ProductType.IsQuantumOrStandAloneOrMyRoomProduct())
            {
                return GetNextAvailableNameInList(ObjectType.Zone, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.QStringAddNewLight, null));
            }
            return fixtureName;
        }

        /// <summary>
        /// Returns true if there is any LED product installed in project which is not ECO or DALI.
        /// </summary>
        /// <returns></returns>
        public bool HasNonEcoOrNonDaliLEDLoad
        {
            get
            {
                // First checks the project's fixtures for an LED load that cannot take multiple
                // quantities and still uses the default ballast for its load type; one match is
                // enough to return true.
                if (ObservableFixtures.Any(fixture => fixture.LoadType.IsLEDLoadType() && !Fixture.CanAllowMultipleFixtureQuantity(fixture.LoadType) && fixture.BallastInfo.Id == BallastCalculator.GetDefaultBallastForLoadType(fixture.LoadType).ModelInfo.Id))
                {
                    return true;
                }

                // Then scans every area in the cache, not only this project's children, keeping
                // leaf areas; the type check comes before the cast, so other object types are
                // skipped safely.
                List<IDomainObject> areas = Cache.GetCache().GetAll(ObjectType.Area)
                        .Where(area => area.ObjectType == ObjectType.Area && ((Area)area).IsLeaf).ToList(); // leaf area only

                // Returns false only when neither the fixture check nor the area check finds a
                // match.
                if (HasNonEcoOrNonDaliLEDLoadInArea(areas.OfType<Area>()))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Create a new Device Template in the project and add the Device Template to the children.
        /// </summary>
        /// <returns></returns>
        public DeviceTemplateReadOnly AddNewTemplate(DeviceTemplateReadOnly templateParameters)
        {
            // Runs the template command, then returns the last item in ChildDeviceTemplates as the
            // new template.
            Project project = (Project)new AddNewTemplateCommand(this, templateParameters).Execute();
            return project.ChildDeviceTemplates[project.ChildDeviceTemplates.Count - 1];
        }
    }
}
