/*
 * Loads enclosure domain objects from the project database or cache, derives panel facts from
 * their model info, solutions and child devices, and handles graphic assignment and deletion
 * cleanup. Fetch and CreateNewIfNotInCacheElseReturnCachedVersion both go through FetchInternal.
 * FetchInternal checks the delete manager, then the cache, and only then runs the sel_Enclosure
 * query or reads a row the caller already holds. InitializeFromDatabase fills the fields with
 * events suppressed, adds the instance to the cache, and then loads its graphics and related
 * records. On delete, the owning area and graphic are captured first, children and side records
 * are removed, and area items and PoE warnings are then recalculated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.CoreInfrastructure;
using System.Diagnostics.Contracts;
using Autofac;
using Belridor.Gulliver.DomainObjects.ELCD;

namespace Belridor.Gulliver.DomainObjects
{
	public partial class Enclosure : ProjectDomainObjectBase, IFinishedGood, IDeviceTemplateUser,  ILinkConnectionOwner, IAutoAssociatedController, IBelridorCloudSyncable, IMyProjectSyncable, IQuotableProduct
	{
		#region IRetrievable
		/// <summary>
		/// Fetches an enclosure with the specified id.
		/// </summary>
		/// <param name="id"> the id</param>
		/// <returns> an enclosure</returns>
		private static Enclosure FetchInternal(uint id, IBelridorDataReader reader)
		{
		    // An id pending deletion yields null before the cache or database is consulted, so a
		    // deleted enclosure is never rebuilt here.
		    if (DeleteManager.IsContained(ObjectType.Enclosure, id))
				return null;
			
			// A cache hit returns the existing instance, so repeated fetches of one id share a
			// single object.
			var cachedEnclosure = Cache.GetCache().Get(ObjectType.Enclosure, id) as Enclosure;
			if (cachedEnclosure != null)
				return ValidateAndReturn(cachedEnclosure); // already exists in the cache, return it
			
			var enclosure = new Enclosure();

		    // A null reader means a standalone fetch that runs its own query. Otherwise the
		    // caller's reader is already on this enclosure's row and is read directly, with no
		    // extra round trip.
		    if (reader == null)
		    {
		        enclosure.DBFetch(id);
		    }
		    else
		    {
		        enclosure.InitializeFromDatabase(reader);
		    }

			return ValidateAndReturn(enclosure);
		}
		#endregion

		#region IAutoCreatable
		/// <summary>
		/// Creates a new enclosure's info based on enclosure info
		/// </summary>
		/// <returns>a new enclosure</returns>
		internal static Enclosure Create(string name, Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo modelInfo, Area belridorParent)
		{
			return new Enclosure(name, modelInfo, belridorParent);
		}

	    /// <summary>
	    /// Creates a new enclosure based on an enclosure device.
	    /// </summary>
	    internal static Enclosure Create(string name, EnclosureDevice enclosureDevice, Area belridorParent)
	    {
	        return new Enclosure(name, enclosureDevice, belridorParent);
	    }
		#endregion

	    internal static Enclosure CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
	    {
	        // The id is taken from the current row first, so the rest of the row is only read when
	        // the id is neither pending deletion nor cached.
	        uint enclosureId = GetEnclosureIdFromReader(reader);
	        return FetchInternal(enclosureId, reader);
	    }


	    public static Enclosure Fetch(uint id)
	    {
	        // Passing no reader makes FetchInternal query the database through DBFetch.
	        return FetchInternal(id, null);
	    }

	    public static uint GetEnclosureIdFromReader(IBelridorDataReader reader)
	    {
	        // EnclosureID must be non-null in the row. GetUInt32 returns a nullable value, and
	        // Value throws when it is empty.
	        return reader.GetUInt32("EnclosureID").Value;
	    }

		#region Public Methods

	    /// <summary>
	    /// Gets if the enclosure is a DPM and has wire harnesses (12AWG)
	    /// </summary>
		public bool HasDPMWireHarness
		{
		    get
		    {
		        // The result is kept in the nullable field, so HasWireHarness runs only on the
		        // first read while the field stays unset.
		        if (!hasDPMWireHarness.HasValue)
		        {
		            hasDPMWireHarness = HasWireHarness(AvailableOptionalModelType.DPMPowerPanelWireHarness);
		        }
		        return hasDPMWireHarness.Value;
		    }
		    set { SetProperty("HasDPMWireHarness", value); }
		}

	    public bool HasQSWireHarness
        {
            get
            {
                if (!hasQSWireHarness.HasValue)
                {
                    // Every enclosure type except RadioPowerSavrPanel answers false without
                    // inspecting its options.
                    hasQSWireHarness = false;
                    if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.RadioPowerSavrPanel)
                    {
                        hasQSWireHarness = ContainAvailableOption(AvailableOptionalModelType.QSPowerPanelHarness);
                    }
                }
                return hasQSWireHarness.Value;
            }
            set { SetProperty("HasQSWireHarness", value); }
        }

	    /// <summary>
		/// Determines if this GRAFIK 4000 lighting control panel is used as a controller for a Ballast Interface Kit.
		/// </summary>
		public bool IsCalculatedBallastInterface
		{
			// The && short-circuits, so only G4000 panels reach First(). Such a panel must have at
			// least one enclosure device, because First throws on an empty sequence. Only that
			// first device's assigned zonables are checked.
			get { return ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.G4000LightingControlPanel && GetEnclosureDevices().First().GetAssignedZonables().Any(); }
		}

		/// <summary>
		/// Determines if this Enclosure has a MyRoom Processor.
		/// </summary>
		public bool HasMyRoomProcessor
		{
			get
			{
				// Link nodes from all child processors are flattened into one sequence. An
				// enclosure with no processors or no link nodes yields false.
				return GetChildProcessors()
					.SelectMany(proc => proc.GetLinkNodes())
					.Any(ln => ln.LinkType.IsMyRoomLink());
			}
		}

		/// <summary>
		/// Determines if this Enclosure has PowPak Fixture Controllers
		/// </summary>
		/// <returns>True if this Enclosure has PowPak Fixture Controllers, false if not.</returns>
		public bool IsPowPakFixtureController => ChildEnclosureDevices.Any(device => device.IsPowPakFixtureControllerDevice);

		/// <summary>
        /// Determines the number of circuit selector that have been added to the enclosure
        /// </summary>
        public int NumberOfCircuitSelectors
		{
			get
			{
			    EnclosureDeviceType matchingDeviceType;
			    // Point source power supplies and emergency lighting panels count ballast
			    // interface devices instead of circuit selectors. For example, an emergency panel
			    // holding 3 BallastInterface and 2 CircuitSelector devices reports 3.
			    if (ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.PointSourcePowerSupply || 
                        PowerPanelModelSolution.PanelType == PanelType.EmergencyLightingPanel )
                {
                    matchingDeviceType = EnclosureDeviceType.BallastInterface;
                }
                else
                {
                    matchingDeviceType = EnclosureDeviceType.CircuitSelector;
                }

			    return ObservableEnclosureDevices.Count(device => device.ModelInfo.EnclosureDeviceInfo.EnclosureDeviceType == matchingDeviceType);
			}
		}

		/// <summary>
		/// Determines if all Circuit Selectors are set to Emergency.
		/// </summary>

		public bool IsEmergency
		{
			get
			{
				var circuitSelectors = ObservableEnclosureDevices.Where(ed => ed.CanSetAsEmergency());

				// The Any() guard is needed because All() is true for an empty sequence. Without
				// it, an enclosure with no emergency-capable devices would report itself as
				// emergency.
				return circuitSelectors.Any() && circuitSelectors.All(ed => ed.IsEmergencyController);
			}
		}

		/// <summary>
		/// Determines the RadioRa 2 equivalent ModelInfo for ELCDs with an Emergency Switch
		/// </summary>
		/// <returns>The RadioRa 2 equivalent</returns>
		public ModelInfo ELCDModelInfo
		{
			get
			{
				// Returns null unless every emergency-capable device is an emergency controller.
				return IsEmergency ? ELCDCalculator.GetELCDDeviceModelInfo(ModelInfo) : null;
			}
		}

		/// <summary>
		/// Determines if there is a Janus Processor disconnected from Ethernet.
		/// </summary>
		public bool HasJanusProcDisconnectedFromEthernet
		{
			get
			{
				var firstEnclosureDevice = GetEnclosureDevices().FirstOrDefault();
				// Only the first enclosure device is examined, and the power requirement must also
				// hold. An enclosure with no devices yields false.
				return firstEnclosureDevice != null && firstEnclosureDevice.DeviceClassType.IsJanusProcessorCommercialOrMyRoomXC() && IsPowerRequired;
			}
		}

		public Guid Guid
		{
			get { return guid; }
		}

		/// <summary>
		/// Gets a value indicating whether the enclosure is a Domestic Breaker Panel of Athena.
		/// </summary>
		public bool IsDomesticAthenaBreakerPanel
		{
			get
			{
				// The null check on QSPanelSolution comes before PanelType is read. Panels that
				// are not QS DIN rail never get that solution.
				return Is120VQSDinRailPanel && this.QSPanelSolution != null && this.QSPanelSolution.PanelType == AthenaDinPanelType.Breaker;
			}
		}

        #endregion

        #region ApplicationObjectNode Overridden Methods

        protected void DBFetch(uint id)
        {
            // The using block disposes the provider. Only the first row is used, and when no row
            // matches, the instance keeps its default field values.
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_Enclosure"))
            {
                dbProvider.Add("@InpEnclosureID", id);
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                if (reader.Read())
                {
                    InitializeFromDatabase(reader);
                }
            }
        }

        /// <summary>
        /// Initializes information from the database that won't be stored with the Belridor object
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			// Property-change events stay off while fields are filled from the row. They are
			// turned back on only after MarkOld, so loading never looks like an edit.
			SuppressEvent = true;

            id = GetEnclosureIdFromReader(reader);
			
            uint whereUsed = reader.GetNotNullUInt32( "WhereUsedId" );
			this.templateID = reader.GetUInt32("TemplateID");
			this.templateUsedID = reader.GetUInt32("TemplateUsedID");
			this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

			SetWhereUsed( whereUsed );
			name = reader.GetNotNullString( "Name" );
            	// An enclosure without a ColorInfoId ends up with a null colorInfo rather than a
            	// default color.
            	var enclosureColorInfoId = reader.GetUInt32( "ColorInfoId" );
                if( enclosureColorInfoId.HasValue )
                    colorInfo = ColorInfo.Fetch( enclosureColorInfoId.Value );
                else
                    colorInfo = null;

            databaseRevision = reader.GetNotNullUInt16( "DatabaseRevision" );
			sortOrder = reader.GetNotNullInt32( "SortOrder" );

			// Get the EnclosureInfo if an info ID has been assigned to this Enclosure
			uint? enclosureInfoIndex = reader.GetUInt32( "ModelInfoID" );
			if( enclosureInfoIndex != null )
				this.modelInfo = ModelInfoController.GetController().GetModelInfo(reader.GetNotNullUInt32("ModelInfoID"));

			enclosureInfoIndex = reader.GetUInt32( "PowerPanelInfoId" );
			// QS DIN rail panels get only a QS panel solution. All other types get a power panel
			// solution, and LV resi DIN panels also get a resi panel solution built from the model
			// id alone.
			if( enclosureInfoIndex != 0 )
            {
                if (ModelInfo.EnclosureInfo != null && ModelInfo.EnclosureInfo.EnclosureType.IsQSDinRailPanel())
                {
                    qsPanelSolution = CoreInfrastructure.Singleton<QSPanelSolutionCalculator>.Instance.GetQSPanelSolution(ModelInfo.Id, reader.GetNotNullUInt32( "PowerPanelInfoId" ));
                }
                else
                {
                    powerPanelModelSolution = PowerPanelCalculator.Instance.GetPowerPanelModelSolution(ModelInfo.Id, reader.GetNotNullUInt32("PowerPanelInfoId"));

                    if (ModelInfo.EnclosureInfo != null && ModelInfo.IsLVResiDinPanel())
                    {
                        resiPanelSolution = CoreInfrastructure.Singleton<ResiPanelSolutionCalculator>.Instance.GetResiPanelSolution(ModelInfo.Id);
                    }
                }
            }

			enclosureInfoIndex = reader.GetUInt32( "DesktopServerInfoId" );
			if( enclosureInfoIndex != 0 )
			{
				// The stored info id is resolved as a DesktopType solution for desktop enclosures
				// and as a ServerType solution for every other type.
				if( ModelInfo.EnclosureInfo.EnclosureType == EnclosureType.Desktop )
				{
					hardwareModelSolution = DesktopServerCalculator.Instance.GetModelSolution<DesktopType>(reader.GetNotNullUInt32("DesktopServerInfoId"), ModelInfo.EnclosureInfo.EnclosureType );
				}
				else
				{
					hardwareModelSolution = DesktopServerCalculator.Instance.GetModelSolution<ServerType>(reader.GetNotNullUInt32("DesktopServerInfoId"), ModelInfo.EnclosureInfo.EnclosureType);
				}
			}
			this.feeder = reader.GetString("Feeder");

            // Set a couple of info before database fetch
            if(modelInfo!=null && modelInfo.EnclosureInfo.EnclosureType.IsAPowerPanel() && PowerPanelModelSolution != null )
            {
                // Generic power panels keep their whole specification in the enclosure row, so
                // these columns overwrite the values on the calculator-supplied solution.
                // IsNemaRated is true only when the stored value is exactly 1.
                if (modelInfo.EnclosureInfo.EnclosureType == EnclosureType.GenericPowerPanel)
                {
                    this.PowerPanelModelSolution.MaximumLoadsSupported = reader.GetNotNullInt32("MaximumLoadsSupported");
                    this.PowerPanelModelSolution.ModelNumber = reader.GetString("ModelNumber");
                    this.PowerPanelModelSolution.PowerPanelFeedType = (PowerPanelFeedType)reader.GetNotNullInt32("PowerPanelFeedType");
                    this.PowerPanelModelSolution.PowerPanelFeed = (PowerPanelFeed)reader.GetNotNullInt32("PowerPanelFeed");
                    this.PowerPanelModelSolution.FeedSize = reader.GetNotNullInt32("FeedSize");
                    this.PowerPanelModelSolution.CustomBreakerSize = reader.GetNotNullInt32("CustomBreakerSize");
                    this.PowerPanelModelSolution.TotalLinksSupported = reader.GetNotNullInt32("TotalLinksSupported");

                    this.PowerPanelModelSolution.AICRating = reader.GetNotNullInt32("AICRating");
                    this.PowerPanelModelSolution.SCCR = reader.GetNotNullInt32("SCCR");
                    this.PowerPanelModelSolution.IsNemaRated = reader.GetInt32( "IsNemaRated" ) == 1;
                    this.PowerPanelModelSolution.Comments = reader.GetString( "Comments" );

                    this.PowerPanelModelSolution.GenericPanelVoltage = (VoltageTypes)reader.GetNotNullInt32("Voltage");
                }
                else
                {
                    // Non-generic power panels take only the voltage from the row, and only when
                    // it is present. Otherwise the solution keeps its own supported voltage.
                    int? voltage = reader.GetInt32("Voltage");
                    // In this case voltage will be vc_null, if power panel was switched to G4 from DPM
                    // So, retain the supported voltage
                    if (voltage != null)
                    {
                        this.PowerPanelModelSolution.SupportedVoltage = voltage.Value;
                    }
                }
            }
            // The stored number is cast straight to VoltageTypes.
            this.alternateWiringVoltage = (VoltageTypes)reader.GetUInt32("AlternateWiringVoltage").Value;

            // The parent area is resolved through Area.Fetch only when it is first accessed, not
            // while this row is being loaded.
            SetParent( new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>( reader.GetUInt32( "ParentAreaID" ), Area.Fetch ) ); // fetch the area this enclosure belongs to

            var templateId = reader.GetUInt32("AssociatedTemplateId");
            if (templateId != null)
            {
                lazyLoadedAssociatedDeviceTemplate = new ReferenceLazyLoad<uint, ObjectType, DeviceTemplateReadOnly>(reader.GetNotNullUInt32("AssociatedTemplateId"), DeviceTemplateReadOnly.Fetch);
            }

            guid = reader.GetGuid("Guid");
			// MarkOld flags the object as already persisted, so it is not treated as new.
			MarkOld();
			SuppressEvent = false;
			// The object is cached before graphics are created and related records are fetched.
			// Any Fetch of this id made during those steps therefore returns this instance through
			// the cache check in FetchInternal.
			Cache.GetCache().Add( this );
            CreateAssignedGraphicalObjects();

            // Cloud sync details, quote properties and the MyProject map are all looked up by this
            // enclosure's Id. This is why the Id must be set earlier, from the reader.
            cloudSyncableObjectDetails = CloudSyncableObjectDetails.Fetch(Id);

            QuoteProperties = Belridor.Gulliver.DomainObjects.QuoteProperties.Fetch(Id);
            myProjectItemsToDomainObjectMap = MyProjectItemsToDomainObjectMap.Fetch(Id);
        }

        internal override void Delete( bool calledExternally )
        {
            // When an external delete has a delegate registered, the delegate replaces the normal
            // deletion entirely. Internal deletes always take the base path.
            if ( calledExternally && deleteDelegate != null)
            {
                deleteDelegate();
                return;
            }
            base.Delete( calledExternally );
        }

        protected override void DeleteInternal()
        {
            // The area and the list of item types to revalidate are captured while the enclosure
            // is still in the area. The same area is then used for validation after the base
            // deletion has run.
            Area containingArea = (Area)GetAncestorObject( ObjectType.Area );
            IList<AreaItemType> typesToAlsoCheckCfg = containingArea.GetAreaItemToValidateForEnclosure( this );

            // find the rendered associated graphic    
            GraphicalDomainObjectBase assignedObject = DefaultAssignedGraphicalObject;

            // Detach from the BelridorListChanged event, so that notifications about 
            // deleting enclosure devices don't halt execution of the enclosure's deleting its
            // child enclosure devices.
            BelridorListChanged -= Enclosure_BelridorListChanged;
            
            // deletes this and its contained members
            base.DeleteInternal();

            // delete of the parent enclosure will delete all child graphics and guide lines,
            // so no need to do this yourself
            if ( assignedObject != null && !assignedObject.IsDeleted )
                assignedObject.Delete();

            // Distinct removes repeated item types before they are passed for validation.
            containingArea.ValidateAreaItems( false, typesToAlsoCheckCfg.Distinct().ToArray() );
            
            // Removing an enclosure can change PoE totals, so the project-wide PoE warnings and
            // calculation data are refreshed.
            Project.Fetch().UpdatePoEWarnings(); // Update System Data and Quote PoE warnings and calculation data.

            // prune the delete delegate list now that the enclosure has been removed
            deleteDelegate = null;
            }

        protected override void DeleteDescendants()
        {
			// Child devices, available options and PoE switches go first. Then the template link
			// is released, and finally the cloud sync, quote and MyProject records are removed.
			ChildEnclosureDevices.DeleteAll();
			ChildAvailableOptions.DeleteAll();
            ChildPoESwitches.DeleteAll();

			if (AssociatedTemplate != null)
			{
				AssociatedTemplate.UnassignTemplateUser(this);
			}
			DeleteCloudSyncableObjectDetails();

            // QuoteProperties may be null, so the null-conditional skips the delete in that case.
            // Clearing the property afterwards keeps a later pass from deleting the same record
            // twice.
            QuoteProperties?.Delete();
            QuoteProperties = null;
            DeleteMyProjectItemsToDomainObjectMap();
        }
        #endregion


		#region Assignable Members

		internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
		{
			// Only graphical enclosures can be assigned. Any other object type throws a localized
			// invalid-argument exception and leaves the list unchanged.
			if (itemToAssign.ObjectType == ObjectType.GraphicalEnclosure)
			{
				AssignedGraphicalObjects.AddItem((GraphicalEnclosure)itemToAssign);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.GUL_CONFIG_CANT_ASSIGN_INVALID_OBJ_TYPE, typeof(Enclosure).ToString());
			}
		}

		/// <summary>
		/// Mirrors assignment: only graphical enclosures are removed, and any other type throws the
		/// same exception.
		/// </summary>
		internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
		{
			if (itemToUnassign.ObjectType == ObjectType.GraphicalEnclosure)
			{
				AssignedGraphicalObjects.RemoveItem((GraphicalEnclosure)itemToUnassign);
			}
			else
			{
				throw new BelridorInvalidArgumentException(I18NStringKey.GUL_CONFIG_CANT_ASSIGN_INVALID_OBJ_TYPE, typeof(Enclosure).ToString());
			}
		}
		#endregion

	    /// <summary>
	    /// Set from the database in InitializeFromDatabase and cleared to null in
	    /// DeleteDescendants.
	    /// </summary>
	    public IQuoteProperties QuoteProperties { get; protected set; }
    }
}
