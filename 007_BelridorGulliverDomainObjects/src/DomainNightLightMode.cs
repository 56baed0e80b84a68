/*
 * Holds the night-light settings of a domain: when night begins and ends, each as a time-of-day
 * value plus a signed offset, and two enum choices for how the lights behave and whether all areas
 * share one level. Loading from the database reader assigns fields directly, with events
 * suppressed, then marks the object old and adds it to the cache. Later edits go through
 * SetPropertyInternal, which runs the business-rule pre-validation and then the property setters.
 * Those setters raise a change and mark the object dirty only when the value differs. Changes to
 * the child override parameters are pushed to the night-light mode of every area, in the way
 * NightlightSetLevelType selects. WriteSpecificProperties stores the values in narrower column
 * types than the fields use.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class DomainNightLightMode : DomainMode
    {
        #region Private Fields

        /// <summary>
        /// Signed, unlike the time-of-day fields. It is read back as an Int32 but written as a
        /// short, so only values from -32768 to 32767 come back unchanged.
        /// </summary>
        private int nightBeginsOffset;

        /// <summary>
        /// Read as a UInt32 but written as a ushort, so only values up to 65535 come back
        /// unchanged.
        /// </summary>
        private uint nightBeginsTimeOfDay;

        private int nightEndsOffset;
		
        private uint nightEndsTimeOfDay;

		private NightlightOperation nightlightOperation;

		private NightlightSetLevelType nightlightSetLevelType;

        #endregion Private Fields

        #region Constructor(s)

        /// <summary>
        /// Default internal Constructor
        /// </summary>
        internal DomainNightLightMode()
        {
            // Sets only the mode and object type. The night fields keep their zero defaults until
            // InitializeFromDatabase or the setters fill them.
            modeType = ModeType.NightLight;
            ObjectType = ObjectType.NightLightMode;
        }

        /// <summary>
        /// Private constructor to create a new night light mode.
        /// </summary>
        /// <param name="name">The name of night light mode.</param>
        /// <param name="belridorParent">The parent that owns this night light mode.</param>
        private DomainNightLightMode(string name, Domain belridorParent)
            : base(ObjectType.NightLightMode, name, belridorParent)
        {
	        // These go through the property setters, not the fields. A value that differs from the
	        // field's zero default therefore raises a change notification and marks the new mode
	        // dirty.
	        this.NightlightOperation = NightlightOperation.MinLevelWhenUnoccupied;
	        this.NightlightSetLevelType = NightlightSetLevelType.AllLightsAtSameLevel;
        }

        #endregion Constructor(s)

        #region Public Properties

        /// <summary>
        /// Gets the time that night begins in seconds after midnight.
        /// </summary>
        /// <value>
        /// The night begins seconds after midnight.
        /// </value>
        public int NightBeginsOffset
        {
            get
            {
                return nightBeginsOffset;
            }

            internal set
            {
                // When the value is unchanged, nothing is raised and the object is not marked
                // dirty. This holds for all six properties below.
                if (nightBeginsOffset != value)
                {
                    nightBeginsOffset = value;
                    RaisePropertyChangeAndMarkDirty("NightBeginsOffset");
                }
            }
        }

        /// <summary>
        /// Gets the time of day that night begins.
        /// NightBeginsTimeOfDay is a sunrise/sunset offset.
        /// NightBeginsTimeOfDay combined with NightBeginsOffset is time.
        /// </summary>
        /// <value>
        /// The night begins time of day.
        /// </value>
        public uint NightBeginsTimeOfDay
        {
            get
            {
                return nightBeginsTimeOfDay;
            }

            internal set
            {
                if (nightBeginsTimeOfDay != value)
                {
                    nightBeginsTimeOfDay = value;
                    RaisePropertyChangeAndMarkDirty("NightBeginsTimeOfDay");
                }
            }
        }

        /// <summary>
        /// Gets the time that night ends in seconds after midnight.
        /// </summary>
        /// <value>
        /// The night ends seconds after midnight.
        /// </value>
        public int NightEndsOffset
        {
            get
            {
                return nightEndsOffset;
            }

            internal set
            {
                if (nightEndsOffset != value)
                {
                    nightEndsOffset = value;
                    RaisePropertyChangeAndMarkDirty("NightEndsOffset");
                }
            }
        }

        /// <summary>
        /// Gets the night ends time of day in seconds after midnight.
        /// </summary>
        /// <value>
        /// The night ends time of day.
        /// </value>
        public uint NightEndsTimeOfDay
        {
            get
            {
                return nightEndsTimeOfDay;
            }

            internal set
            {
                if (nightEndsTimeOfDay != value)
                {
                    nightEndsTimeOfDay = value;
                    RaisePropertyChangeAndMarkDirty("NightEndsTimeOfDay");
                }
            }
        }

		/// <summary>
		/// Gets the NightlightOperation.
		/// </summary>
		/// <value>
		/// The NightlightOperation.
		/// </value>
		public NightlightOperation NightlightOperation
		{
				get
				{
						return nightlightOperation;
				}

				internal set
				{
						if (nightlightOperation != value)
						{
								nightlightOperation = value;
								RaisePropertyChangeAndMarkDirty("NightlightOperation");
						}
				}
		}

		/// <summary>
		/// Gets the NightlightSetLevelType.
		/// </summary>
		/// <value>
		/// The NightlightSetLevelType.
		/// </value>
		public NightlightSetLevelType NightlightSetLevelType
		{
				get
				{
						return nightlightSetLevelType;
				}

				internal set
				{
						if (nightlightSetLevelType != value)
						{
								nightlightSetLevelType = value;
								RaisePropertyChangeAndMarkDirty("NightlightSetLevelType");
						}
				}
		}

        #endregion Public Properties

        #region Public Methods

        #region Factory Methods

        /// <summary>
        /// Creates the night light mode.
        /// </summary>
        /// <param name="belridorParent">The parent that owns this night light mode.</param>
        /// <returns>The newly created night light mode.</returns>
        internal static DomainNightLightMode Create(Domain belridorParent)
        {
            // A null parent is rejected before construction, so every mode made here has an owning
            // domain.
            if (belridorParent == null)
            {
                throw new BelridorInvalidArgumentException(I18NStringKey.DOMAIN_CREATE_NULL_DOMAIN);
            }

            // Every mode created here gets this same fixed name.
            return new DomainNightLightMode("DomainNightLightMode", belridorParent);
        }

        #endregion Factory Methods

        #region Database Methods

        /// <summary>
        /// This method initializes a night light mode from the database.
        /// </summary>
        /// <param name="reader">The database reader.</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Events stay off for the whole load. Most values are written straight to fields, so
            // no change notifications fire and nothing is marked dirty.
            SuppressEvent = true;

            id = reader.GetNotNullUInt32("DomainModeID");
            uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
            this.SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");

            // The parent is not fetched now. It resolves later through Domain.Fetch using
            // ParentDomainID.
            SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentDomainID"), Domain.Fetch));

            nightBeginsOffset = reader.GetNotNullInt32("NightBeginsOffset");
            nightBeginsTimeOfDay = reader.GetNotNullUInt32("NightBeginsTimeOfDay");
            nightEndsOffset = reader.GetNotNullInt32("NightEndsOffset");
            nightEndsTimeOfDay = reader.GetNotNullUInt32("NightEndsTimeOfDay");
            // Each enum is stored as a single byte, the same width WriteSpecificProperties writes,
            // so the values round-trip as raw casts.
            nightlightOperation = (NightlightOperation)reader.GetByte("NightlightOperation");
            nightlightSetLevelType = (NightlightSetLevelType)reader.GetByte("NightlightSetLevelType");

            // Rebuilds the child override parameters from the stored string, with this mode as
            // owner.
            ChildOverrideParameters = new AssignmentCommandParameterList<DomainMode>(reader.GetString("AssignmentCommandParameter"), this);

            // Marks the freshly loaded state as already persisted, so the load itself does not
            // count as an unsaved change.
            MarkOld();

            // Events come back on only after every field and the override list are set, so
            // listeners never see a half-loaded object.
            SuppressEvent = false;

            // Cached only once it is fully initialized.
            Cache.GetCache().Add(this);
        }

        #endregion Database Methods

        #region Set Property Internal

        /// <summary>
        /// Set the property value internally without validation
        /// </summary>
        /// <param name="propertyName">The property name to set.</param>
        /// <param name="propertyValue">The property value.</param>
        /// <returns>the old property value.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Runs for every property name, including names handled by the base class, before any
            // value changes.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object result;
            switch (propertyName)
            {
                // Each case returns the old value, then unboxes the new one with an exact-type
                // cast. A boxed value of another numeric type fails the cast: a boxed long for
                // NightBeginsOffset throws InvalidCastException before anything changes.
                case "NightBeginsOffset":
	            {
	                result = NightBeginsOffset;
	                NightBeginsOffset = (int)propertyValue;
	                break;
	            }
                case "NightBeginsTimeOfDay":
	            {
	                result = NightBeginsTimeOfDay;
	                NightBeginsTimeOfDay = (uint)propertyValue;
	                break;
	            }
                case "NightEndsOffset":
	            {
	                result = NightEndsOffset;
	                NightEndsOffset = (int)propertyValue;
	                break;
	            }
                case "NightEndsTimeOfDay":
	            {
	                result = NightEndsTimeOfDay;
	                NightEndsTimeOfDay = (uint)propertyValue;
	                break;
	            }
								case "NightlightOperation":
									{
											result = NightlightOperation;
											NightlightOperation = (NightlightOperation)propertyValue;
											break;
									}
								case "NightlightSetLevelType":
									{
											result = NightlightSetLevelType;
											NightlightSetLevelType = (NightlightSetLevelType)propertyValue;
											break;
									}
                default:
	            {
	                // Names not handled here fall through to the base class, which supplies the
	                // old value.
	                result = base.SetPropertyInternal(propertyName, propertyValue);
	                break;
	            }
            }

            return result;
        }

        #endregion Set Property Internal

        /// <summary>
        /// The base class stores the parameter first, then the new set is propagated to the areas.
        /// </summary>
        public override void SetChildOverrideParameter(ControlCommandParameterValue parameter)
        {
            base.SetChildOverrideParameter(parameter);
            UpdateAllOverrideParametersAndModeAssignments();
        }

        public override void CompileProcessorsToTransferTo()
        {
            // When IsRadioRaProduct is true, only this mode's Id is added to the processor map and
            // the base compilation is skipped.
            if (GulliverConfiguration.Instance.ProductType.IsRadioRaProduct())
            {
                Infrastructure.DomainObjectFramework.Compiler.ObjectToProcessorMap.Add(Id);
                return;
            }
            base.CompileProcessorsToTransferTo();	        
        }

        public void UpdateAllOverrideParametersAndModeAssignments()
        {
            // Takes the areas beneath the root area and then adds the root itself, so the root's
            // night-light mode is updated too.
            List<Area> areaList = new List<Area>(this.Domain.RootArea.GetAreas());
            areaList.Add(this.Domain.RootArea);

            switch (NightlightSetLevelType)
            {
                // Every area receives this domain mode's read-only override parameters, so all
                // lights share one level.
                case NightlightSetLevelType.AllLightsAtSameLevel:
                    foreach (Area area in areaList)
                    {
                        area.NightLightMode.UpdateOverrideParametersAndModeAssignments(ChildOverrideParameters.GetReadOnlyAssignmentCommandParameters());
                    }
                    break;
                // Each area's night-light mode recomputes its mode assignments from its own
                // settings instead of the domain's.
                case NightlightSetLevelType.AreaByArea:
                    foreach (Area area in areaList)
                    {
                        area.NightLightMode.UpdateAllModeAssignments();
                    }
                    break;
                // Any other level type leaves the areas untouched.
                default:
                    return;
            }
        }

        #region Database Write Methods

        /// <summary>
        /// This method writes away night light mode specific properties.
        /// </summary>
        protected override void WriteSpecificProperties(IWriter writer)
        {
            // Writes the emergency-mode columns through DomainEmergencyMode before writing this
            // mode's own values.
            DomainEmergencyMode.WriteNullProperties(writer);

            writer.Write("NightlightSetLevelType", (byte)NightlightSetLevelType);
            writer.Write("NightlightOperation", (byte)NightlightOperation);
            // Narrowing casts: times are written as ushort and offsets as short, although they are
            // read back as UInt32 and Int32.
            writer.Write("NightBeginsTimeOfDay", (ushort)NightBeginsTimeOfDay);
            writer.Write("NightBeginsOffset", (short)NightBeginsOffset);
            writer.Write("NightEndsTimeOfDay", (ushort)NightEndsTimeOfDay);
            writer.Write("NightEndsOffset", (short)NightEndsOffset);
        }


        /// <summary>
        /// This method writes null night light mode specific properties.
        /// </summary>
        internal static void WriteNullProperties(IWriter writer)
        {
            // Writes zeros for every night-light column, using the same names and widths as
            // WriteSpecificProperties.
            writer.Write("NightlightSetLevelType", (byte)0);
            writer.Write("NightlightOperation", (byte)0);
            writer.Write("NightBeginsTimeOfDay", (ushort)0);
            writer.Write("NightBeginsOffset", (short)0);
            writer.Write("NightEndsTimeOfDay", (ushort)0);
            writer.Write("NightEndsOffset", (short)0);
        }

        #endregion Database Write Methods

        /// <summary>
        /// Clears only the four time values, each through its setter, so every non-zero value
        /// raises a change and marks the object dirty. NightlightOperation and
        /// NightlightSetLevelType are left unchanged.
        /// </summary>
        public void ResetNightLightProperties()
        {
            NightBeginsTimeOfDay = 0;
            NightBeginsOffset = 0;
            NightEndsTimeOfDay = 0;
            NightEndsOffset = 0;
        }

        #endregion Public Methods
    }
}
