/*
 * Keeps the drawn symbol of one fixture assignment on a graphical sheet: it loads and saves the
 * symbol, clones it on paste (zoning the pasted load as it goes), moves it between areas, and
 * keeps emergency and default-symbol flags in step with its switch leg. When a fixture assignment
 * has several symbols, exactly one is meant to carry the connection-representative flag in its
 * SinglePointData, and most methods here move that flag, refresh the graphics and rebuild
 * connections to keep it so. Parent property changes reach this object through
 * BelridorParent_PropertyChanged once HookPropertyChangeOfParent has subscribed it. Business rules
 * registered in the static constructor are checked against the delete command and the emergency
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Graphical representation of a fixture assignment
    /// </summary>
    public class GraphicalFixtureAssignment : GraphicalDomainObject<FixtureAssignment, IShapeData>
    {
        /// <summary>
        /// Null when there is no associated fixture assignment; otherwise the fixture that
        /// assignment points to, which can still be null.
        /// </summary>
        [Browsable(false)]
        public Fixture AssociatedFixture
        {
            get
            {
                Fixture fixture = null;
                if (AssociatedDomainObject != null)
                {
                    fixture = AssociatedDomainObject.AssignedFixture;
                }

                return fixture;
            }
        }

        /// <summary>
        /// Reads straight through to the associated assignment, so it needs one to be set; the
        /// per-symbol flag is IsSetAsEmergency.
        /// </summary>
        [Browsable(false)]
        public EmergencyModeType EmergencyModeType
        {
            get
            {
                return AssociatedDomainObject.EmergencyModeType;
            }
        }

        /// <summary>
        /// The fixture count held on the assignment, not the number of symbols drawn for it.
        /// </summary>
        [Browsable(false)]
        public uint TotalFixtureQuantity
        {
            get
            {
                return AssociatedDomainObject.NumberOfFixtures;
            }
        }

        /// <summary>
        /// Goes through AssociatedFixture, so it needs both an assignment and a fixture; the name
        /// is handed to the shape data providers below.
        /// </summary>
        [Browsable(false)]
        public string AssociatedFixtureName
        {
            get
            {
                return AssociatedFixture.Name;
            }
        }

        /// <summary>
        /// Null when the assignment's parent is not a switch leg, or when the switch leg's
        /// interface is of a type contained in a panel.
        /// </summary>
        [Browsable(false)]
        public ModelInfo InterfaceOnSwitchLeg
        {
            get
            {
                return GetInterfaceOnFixtureAssignment(AssociatedSwitchLeg);
            }
        }

        /// <summary>
        /// Taken from the name of the assignment's parent object.
        /// </summary>
        [Browsable(false)]
        public string LoadNumber
        {
            get
            {
                return AssociatedDomainObject.BelridorParent.Name;
            }
        }
        
        /// <summary>
        /// Asks the switch leg for its interface solution and drops it when
        /// IsGraphicalShapeNotSupportedByInterface says the interface cannot be shown on this
        /// symbol.
        /// </summary>
        private ModelInfo GetInterfaceOnFixtureAssignment(SwitchLeg switchleg)
        {
            ModelInfo interfaceOnFixtureAssignment = null;
            if (switchleg != null)
            {
                interfaceOnFixtureAssignment = switchleg.GetInterfaceSolution();
                if (IsGraphicalShapeNotSupportedByInterface(interfaceOnFixtureAssignment))
                {
                    interfaceOnFixtureAssignment = null;
                }
            }
            return interfaceOnFixtureAssignment;
        }

        /// <summary>
        /// True only when the model has load-interface info and that interface type is contained in
        /// a panel; a null model or null info gives false.
        /// </summary>
        private static bool IsGraphicalShapeNotSupportedByInterface(ModelInfo interfaceOnFixtureAssignment)
        {
            return (interfaceOnFixtureAssignment != null && interfaceOnFixtureAssignment.LoadInterfaceInfo != null && interfaceOnFixtureAssignment.LoadInterfaceInfo.InterfaceType.IsContainedInPanel());
        }

        /// <summary>
        /// To indicate whether the graphical fixture assignment is
        /// of new style.
        ///   In new style we need multiple GraphicalFixtureAssignments
        ///   for a single FixtureAssignment depending upon the count.
        /// </summary>
        [Browsable(false)]
        public bool IsNewStyleAssignment
        {
            get
            {
                // Example: a user-defined, non-smart-load fixture without an integrated
                // controller, NumberOfFixtures 3 and 3 assigned symbols, gives true; at 3 fixtures
                // with 2 symbols it gives false.
                bool isNewStyle = false;

                if (!AssociatedDomainObject.AssignedFixture.IsSmartLoadFixture && AssociatedDomainObject.NumberOfFixtures == AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count)
                {
                    isNewStyle = true;
                }

                // This check comes second and overrides the first, so a fixture with an integrated
                // controller or one that is not user-defined is never new style, whatever the
                // counts.
                if (AssociatedDomainObject.AssignedFixture.HasIntegratedController || !AssociatedDomainObject.AssignedFixture.IsUserDefined)
                {
                    isNewStyle = false;
                }

                return isNewStyle;
            }
        }

        /// <summary>
        /// Shared by the setter, SetPropertyInternal and the emergency rule registration, so all
        /// three refer to the same property.
        /// </summary>
        private const string IsSetAsEmergencyPropertyName = "IsSetAsEmergency";

        /// <summary>
        /// To indicate whether the graphical fixture assignment is
        /// set as emergency.
        /// </summary>
        private bool isSetAsEmergency;

        /// <summary>
        /// The setter does not write the field; it goes through SetProperty, and
        /// SetPropertyInternal has the matching case that stores the value, raises change, marks
        /// dirty and refreshes ELCD data.
        /// </summary>
        public bool IsSetAsEmergency
        {
            get
            {
                return isSetAsEmergency;
            }
            set
            {
                SetProperty("IsSetAsEmergency", value);
            }
        }

        /// <summary>
        /// The variable is used to notify whether a Switchleg is ELCD's DefaultGraphicalObject.
        /// </summary>
        private bool isDefaultFAForELCD;

        /// <summary>
        /// Computed by UpdateDefaultFAForELCD; the setter only stores the field and raises no
        /// notification, which is why that method calls UpdateGraphicalData itself.
        /// </summary>
        public bool IsDefaultFAForELCD
        {
            get
            {
                return isDefaultFAForELCD;
            }

            internal set
            {
                isDefaultFAForELCD = value;
            }
        }

        /// <summary>
        /// Null when the assignment's parent is not a switch leg; most callers test this before
        /// using it.
        /// </summary>
        private SwitchLeg AssociatedSwitchLeg
        {
            get
            {
                return AssociatedDomainObject.BelridorParent as SwitchLeg;
            }
        }

        /// <summary>
        /// Register your business rules in this method
        /// </summary>
        static GraphicalFixtureAssignment()
        {
            // Registers rules in the static constructor so they apply to every instance before any
            // command runs; the first three are checked for
            // DeleteFixtureFromFixtureAssignmentCommand, the last against changes of
            // IsSetAsEmergency.
            SwitchlegTotalWattageLessThanBMJXPJRatingRule.Create(typeof(GraphicalFixtureAssignment), typeof(DeleteFixtureFromFixtureAssignmentCommand), I18NStringKey.SwitchLegShouldBeDeletedMessage);
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(GraphicalFixtureAssignment), typeof(DeleteFixtureFromFixtureAssignmentCommand), I18NStringKey.SwitchLegShouldBeDeletedMessage);
            BallastAndFixtureCountWithinRangeForPFCLoads.Create(typeof(GraphicalFixtureAssignment), typeof(DeleteFixtureFromFixtureAssignmentCommand), I18NStringKey.FixtureAssignmentExceedingHTSDevicesMaxALoadConnections);
            EmergencyModeIsCompatibleWithLoadType.Create(typeof(GraphicalFixtureAssignment), IsSetAsEmergencyPropertyName, I18NStringKey.ELCDGraphicalObjectRuleIfDimmersAreNotSettoEmergencyType);   // FCO - ELCD Rule
        }

        #region ConstructorsAndFactoryMethods

        /// <summary>
        /// Used only by FetchGraphicalDomainObject, which fills the instance through
        /// InitializeFromDatabase.
        /// </summary>
        private GraphicalFixtureAssignment() : base(GraphicalItemType.FixtureAssignment)
        {
        }

        private GraphicalFixtureAssignment(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.FixtureAssignment, name, shapeData, parentGraphicalitem)
        {
        }

        /// <summary>
        /// Builds default shape data from the assignment's parent and fixture name before the base
        /// constructor runs, then starts the emergency flag from the assignment's emergency mode;
        /// AssociatedDomainObject is already set by the base at that point.
        /// </summary>
        private GraphicalFixtureAssignment(string name, FixtureAssignment FixtureAssignment, ProjectDomainObjectBase parentGraphicalitem)
            : base(GraphicalItemType.FixtureAssignment, FixtureAssignment, name, GetDefaultShapeData(FixtureAssignment, FixtureAssignment.AssignedFixture.Name), parentGraphicalitem)
        {
            this.isSetAsEmergency = AssociatedDomainObject.EmergencyModeType.IsEmergencyModeType();
        }

        /// <summary>
        /// Wraps the private constructor for callers that already have shape data and no
        /// assignment.
        /// </summary>
        internal static GraphicalFixtureAssignment Create(string name, IShapeData shapeData, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalFixtureAssignment(name, shapeData, parentGraphicalitem);
        }

        /// <summary>
        /// Wraps the private constructor that derives default shape data and the emergency flag
        /// from the assignment.
        /// </summary>
        internal static GraphicalFixtureAssignment Create(string name, FixtureAssignment FixtureAssignment, ProjectDomainObjectBase parentGraphicalitem)
        {
            return new GraphicalFixtureAssignment(name, FixtureAssignment, parentGraphicalitem);
        }

        /// <summary>
        /// Get the object from database.Get the object from cache if available and If
        /// object already deleted then return null and don't create new object.
        /// </summary>
        /// <param name="reader">Data reader object</param>
        /// <returns>returns the
        /// graphical fixture assignment object.</returns>
        internal static GraphicalFixtureAssignment CreateNewIfNotInCacheElseReturnCachedVersion(IBelridorDataReader reader)
        {
            // Reuses the row the caller is already reading, so FetchInternal does not run its own
            // query.
            return GraphicalFixtureAssignment.FetchInternal(reader.GetNotNullUInt32("GraphicalObjectId"), reader);            
        }

        /// <summary>
        /// Retrieves the graphical fixture assignment object by ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static GraphicalFixtureAssignment Fetch(uint id)
        {
            // Passing no reader makes FetchInternal query the database itself when the object is
            // not cached.
            return GraphicalFixtureAssignment.FetchInternal(id, null);
        }

        /// <summary>
        /// Retrieves the appropriate object from the specified reader,
        /// or based on id if no reader is specified
        /// </summary>
        /// <param name="id">id of the object to be fetched.</param>
        /// <param name="reader">The reader containing the currently fetched data.</param>
        /// <returns>Graphical fixture assignment object.</returns>
        private static GraphicalFixtureAssignment FetchInternal(uint id, IBelridorDataReader reader)
        {
            // An id held by the delete manager yields null at once, so a deleted symbol is never
            // rebuilt from cache or database.
            if (DeleteManager.IsContained(ObjectType.FixtureAssignment, id))
            {
                return null;
            }

            // A cached instance is returned as is; the database is read only on a cache miss.
            GraphicalFixtureAssignment o = Cache.GetCache().Get(ObjectType.FixtureAssignment, id) as GraphicalFixtureAssignment;

            if (o == null)
            {
                // Without a reader the object is read by id through the sel_GraphicalObject
                // procedure; if no row comes back, o stays null.
                if (reader == null)
                {
                    using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_GraphicalObject"))
                    {
                        provider.Add("@InpGraphicalObjectId", id);
                        reader = provider.ExecuteReader();

                        if (reader.Read())
                        {
                            o = GraphicalFixtureAssignment.FetchGraphicalDomainObject(reader);
                        }
                    }
                }
                else
                {
                    o = GraphicalFixtureAssignment.FetchGraphicalDomainObject(reader);
                }            
            }
            // Every path, cached or freshly read, ends in ValidateAndReturn.
            return ValidateAndReturn(o);
        }


        /// <summary>
        /// Creates an empty instance and lets InitializeFromDatabase fill it and add it to the
        /// cache.
        /// </summary>
        private static GraphicalFixtureAssignment FetchGraphicalDomainObject(IBelridorDataReader reader)
        {
            GraphicalFixtureAssignment universalLoad = new GraphicalFixtureAssignment();
            universalLoad.InitializeFromDatabase(reader);
            return universalLoad;
        }

        
        /// <summary>
        /// Runs when the symbol is attached to another assignment or detached (new value null): the
        /// old assignment's default symbol and connection ownership are handed to another symbol,
        /// colours and reference notes are refreshed, and then the new assignment's symbols and
        /// emergency flag are set up.
        /// </summary>
        protected override void SetAssociatedDomainObject(ProjectDomainObjectBase newAssociatedDomainObject)
        {
            // Captured before the base call, because afterwards AssociatedDomainObject already
            // returns the new assignment.
            FixtureAssignment oldAssociatedDomainObject = AssociatedDomainObject;
            base.SetAssociatedDomainObject(newAssociatedDomainObject);

            // Nothing to hand over when the symbol had no assignment before.
            if(oldAssociatedDomainObject != null)
            {
                // Additional GFAs in the design scene
                // Default FA reset necessary only if other GFAs are in the design scene.
                GraphicalFixtureAssignment sameSheetOtherGFA = (GraphicalFixtureAssignment)oldAssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.FirstOrDefault(gfa => !gfa.Equals(this));
                // A symbol from the designed sheet's sorted list takes precedence over the first
                // entry of the assignment's own collection.
                var designedAndDefaultData = GraphicalDataFactory.GetGraphicalData(oldAssociatedDomainObject);

                if (designedAndDefaultData != null)
                {
                    var designedSheetOtherGFA = designedAndDefaultData.GetSortedGraphicalObjects().OfType<GraphicalFixtureAssignment>().FirstOrDefault(gfa => !gfa.Equals(this));
                    // Additional GFA in the design scene and not deleted as a whole Route Graphical object.
                    if (designedSheetOtherGFA != null)
                    {
                        // If there is another GFA in the same sheet, select it as default graphical object, otherwise pick from design scene.
                        sameSheetOtherGFA = designedSheetOtherGFA;
                    }
                }

                // The default only moves when there is none or when it is this symbol; a default
                // held by another symbol is left alone.
                if (sameSheetOtherGFA != null)
                {
                    // if there is no default or the current GFA is set as default just change the default to other GFA.
                    if (oldAssociatedDomainObject.DefaultAssignedGraphicalObject == null || oldAssociatedDomainObject.DefaultAssignedGraphicalObject == this)
                    {
                        oldAssociatedDomainObject.DefaultAssignedGraphicalObject = sameSheetOtherGFA;
                    }
                }

                // When this symbol carried the connection flag, the flag moves to a replacement
                // first and is then cleared here, so the routes follow the replacement rather than
                // vanishing with this symbol.
                SinglePointData currentGFADrawingData = (SinglePointData)DrawingData;
                // Route will be deleted. Default should be changed.
                if (currentGFADrawingData.IsConnectionRepresentative)
                {
                    // GFA location information should be transferred to the other existing GFA before we delete this GFA.
                    if (sameSheetOtherGFA != null)
                    {
                        // Order matters: the replacement is marked as representative before this
                        // symbol is unmarked, and only then are its graphics refreshed and
                        // connections rebuilt.
                        GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)sameSheetOtherGFA.DrawingData, true);
                        GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData(currentGFADrawingData, false);
                        
                        if (sameSheetOtherGFA.AssociatedDomainObject != null && !sameSheetOtherGFA.AssociatedDomainObject.IsDeleted && AssociatedDomainObject != null)
                        {
                            sameSheetOtherGFA.UpdateDefaultFixtureAssignmentData();
                        }
                    }
                    else
                    {
                        // Go for any GFA in the design scene.
                        GraphicalFixtureAssignment otherGFAInDesignScene = oldAssociatedDomainObject.GetGraphicalObjectsOfParent().OfType<GraphicalFixtureAssignment>().FirstOrDefault(gfa => !gfa.Equals(this));

                        if (otherGFAInDesignScene != null)
                        {
                            GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)otherGFAInDesignScene.DrawingData, true);
                            GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData(currentGFADrawingData, false);

                            if (otherGFAInDesignScene.AssociatedDomainObject != null && !otherGFAInDesignScene.AssociatedDomainObject.IsDeleted && AssociatedDomainObject != null)
                            {
                                otherGFAInDesignScene.UpdateDefaultFixtureAssignmentData();
                            }
                        }
                    }

                    // After a handover to a symbol whose parent differs from this one, the
                    // communications master device of the assignment's controller has its default
                    // symbol's connections rebuilt.
                    DomainDeviceBase ballastLink = oldAssociatedDomainObject.ControllerDevice?.CommunicationsMasterDevice;

                    if (sameSheetOtherGFA != null && ballastLink != null && ballastLink.DefaultAssignedGraphicalObject != null && BelridorParent != sameSheetOtherGFA.BelridorParent)
                    {
                        ballastLink.DefaultAssignedGraphicalObject.RecreateConnections();
                    }
                }

                //DE1909
                UpdateLinkColorAssociation(oldAssociatedDomainObject);
                
                // update "Multiple Ref" connection only in case of ELCD-Dimmer not in Secondary Dimming Interface, Reomte Device
                var connectionOwner = oldAssociatedDomainObject.ControllerDevice as IConnectionOwner;
                // Only controllers that implement IConnectionOwner have a reference note to add or
                // remove.
                if (connectionOwner != null)
                {
                    GraphicalDomainObjectBase graphicalObject = connectionOwner.GetAssignedGraphicalObject();

                    if (graphicalObject != null)
                    {
                        graphicalObject.AddOrRemoveReferenceNote();
                    }
                }

                // Refreshes the old switch leg last, after defaults and connections have been
                // reassigned.
                UpdateParentGraphicalData(oldAssociatedDomainObject);
            }

            // Null here means the symbol is only being detached.
            if(newAssociatedDomainObject != null)
            {
                FixtureAssignment fa = (FixtureAssignment)newAssociatedDomainObject;

                UpdateLinkColorAssociation(fa);

                // Decides whether this symbol becomes the connection representative for its new
                // parent, then brings its emergency flag in line with the new switch leg.
                UpdateDefaultBehaviourForGraphicalObjectsOfParent();
                
                UpdateEmergencyStatus();
                //update parent of GFA so that setting the ELCD association for other switchlegs related to its historical
                //association can be handled. DE1787.
                UpdateParentGraphicalData(fa);
            }
        }        

        /// <summary>
        /// Rebuilds the symbol from a database row with events suppressed, so the field assignments
        /// raise no change notifications and do not mark the object dirty.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            templateID = reader.GetUInt32("TemplateID");
            templateUsedID = reader.GetUInt32("TemplateUsedID");
            templateReferenceID = reader.GetUInt32("TemplateReferenceID");
            templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");

            //GI-3845 - null check and value check
            isSetAsEmergency = reader.GetNullableBool("IsEmergency").HasValue && reader.GetBool("IsEmergency");
            // Parent sheet and assignment are lazy references, loaded by id only when first used.
            this.SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(reader.GetUInt32("ParentID"), GraphicalSheet.Fetch));
            // HookAssociatedDomainObjectPropertyChange is given to the lazy reference so the
            // change handlers attach when the assignment is actually loaded.
            associatedDomainObject = new ReferenceLazyLoad<uint, ObjectType, FixtureAssignment>(reader.GetNotNullUInt32("AssociatedDomainObjectId"), FixtureAssignment.Fetch, HookAssociatedDomainObjectPropertyChange);
            // A null IsEmergency column above reads as false rather than throwing.
            this.isDefaultGraphicalObject = reader.GetBool("IsDefault");

            // Converts the stored drawing data to the single-point shape the provider expects;
            // this touches AssociatedDomainObject and AssociatedFixtureName, which loads the lazy
            // assignment.
            UpdateDrawingDataOnFetching();
            MarkOld();
            // Marked old before caching, so a fetched instance is not treated as new, and later
            // fetches by id return this same instance.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        /// <summary>
        /// Deleted symbols write only what the base writes; the template columns and emergency flag
        /// are written only for live ones.
        /// </summary>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);

            if (!IsDeleted)
            {
                // Template ids are refreshed from the parent right before they are written.
                SetTemplateIDBasedOnParent();

                writer.Write("TemplateID", TemplateID);
                writer.Write("TemplateUsedID", TemplateUsedID);
                writer.Write("TemplateReferenceID", TemplateReferenceID);
                writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
                writer.Write("IsEmergency", IsSetAsEmergency);
            }
        }
        #endregion

        #region DrawingData
        /// <summary>
        /// Replaces the loaded drawing data with the provider's single-point form and passes it to
        /// the base overload.
        /// </summary>
        private void UpdateDrawingDataOnFetching()
        {
            GraphicalSwitchLegShapeDataProvider provider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixtureName);
            var shape = provider.UpdateDrawingDataToSinglePointData(DrawingData);
            UpdateDrawingDataOnFetching(shape);
        }

        /// <summary>
        /// Throws away the current shape and takes the provider's default for this assignment and
        /// fixture name.
        /// </summary>
        public override void ResetGraphicalData()
        {
            GraphicalSwitchLegShapeDataProvider provider = new GraphicalSwitchLegShapeDataProvider(AssociatedDomainObject, AssociatedFixtureName);
            DrawingData = provider.GetDefaultShapeData();
        }
        #endregion

        #region clone and Paste
        /// <summary>
        /// The cloned load is zoned first, using the source load as the pattern, and only then does
        /// the base configure the clone.
        /// </summary>
        protected override void ConfigureClonedGraphicalObject(ProjectDomainObjectBase clonedDomainObject, IShapeData drawingData)
        {
            AssignZoneOnClonedZonable((IZonable)AssociatedDomainObject.BelridorParent, (FixtureAssignment)clonedDomainObject);
            base.ConfigureClonedGraphicalObject(clonedDomainObject, drawingData);            
        }

        /// <summary>
        /// Moving only triggers a recount on the fixture; the sheets themselves are not used here.
        /// </summary>
        protected override void UpdateCountOnMove(FixtureAssignment movedObject, GraphicalSheet oldSheet, GraphicalSheet parentSheet)
        {
            movedObject.AssignedFixture.RecalculateFixtureAssignmentCount(movedObject);                       
        }

        // DE815 - setAssociatedDomainObject method is hacking here
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            // Expects the associated assignment to be pasted already; its clone is looked up in
            // the clipboard cache and a cache miss is not handled here.
            ProjectDomainObjectBase newAssociatedDomajnObject = (ProjectDomainObjectBase)ClipboardContext.Instance.Cache[AssociatedDomainObject];
            IShapeData drawingData = this.DrawingData.Clone();
            // Adds the new symbol to the target sheet under the cloned assignment's name with a
            // copy of this symbol's drawing data.
            GraphicalFixtureAssignment graphicalFixtureAssignment = (GraphicalFixtureAssignment)((GraphicalSheet)parent).AddNewGraphicalObject(GraphicalItemType.FixtureAssignment, newAssociatedDomajnObject.Name, newAssociatedDomajnObject, drawingData);
            graphicalFixtureAssignment.ConfigureGraphicalObjectOnPaste(drawingData);
            this.CopySingleChildProperty(graphicalFixtureAssignment);
            // Records the source-to-clone pair so later lookups during the same paste find this
            // symbol.
            ClipboardContext.Instance.Cache.Add(this, graphicalFixtureAssignment);
            return graphicalFixtureAssignment;
        }

        /// <summary>
        /// Pastes a symbol together with its assignment; when several symbols of one assignment are
        /// pasted, the first pastes the assignment and the rest only add symbols to it.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
        {
            FixtureAssignment associatedClonedDomainObject = null;
            GraphicalFixtureAssignment clonedGraphicalFixtureAssignment = null;
            // First symbol of this assignment in the paste: its domain objects are not in the
            // clipboard cache yet.
            if (!ClipboardContext.Instance.Cache.ContainsKey(this.AssociatedDomainObject))
            {
                // Fixtures that cannot allow multiple fixtures, and stairwell fixtures, paste the
                // whole parent load; the rest paste only this assignment into the target parent.
                if (!AssociatedFixture.CanAllowMultipleFixtures || AssociatedFixture.IsStairwellFixture)
                {
                    AssociatedDomainObject.BelridorParent.PasteIn(associatedDoParent, true);
                }
                else
                {
                    AssociatedDomainObject.PasteIn(associatedDoParent, true);
                }

                // PasteIn registers the clone in the clipboard cache, which is where it is read
                // back from.
                associatedClonedDomainObject = (FixtureAssignment)ClipboardContext.Instance.Cache[AssociatedDomainObject];

                // A new-style assignment has one symbol per fixture, so the clone starts with
                // NumberOfFixtures 1; example: three of three symbols pasted gives count 1 after
                // the first, and later symbols are added in the else branch.
                if (this.IsNewStyleAssignment)
                {
                    associatedClonedDomainObject.SetPropertyInternal("NumberOfFixtures", 1);
                }

                // Returns the symbol built for the cloned assignment by ConfigureClonedObject.
                clonedGraphicalFixtureAssignment = (GraphicalFixtureAssignment)this.ConfigureClonedObject(parent, drawingData, associatedClonedDomainObject);
            }
            else
            {
                // The assignment was already cloned by an earlier symbol in this paste, so another
                // symbol is added to it in the clone's area and zone, passing the clone's current
                // assigned symbol.
                associatedClonedDomainObject = (FixtureAssignment)ClipboardContext.Instance.Cache[AssociatedDomainObject];
                IZonable sourceZonable = (IZonable)associatedClonedDomainObject.BelridorParent;
                
                clonedGraphicalFixtureAssignment = (GraphicalFixtureAssignment)((GraphicalSheet)parent).AddNewGraphicalFixtureAssignmentInternal((Area)associatedClonedDomainObject.GetAncestorObject(ObjectType.Area), associatedClonedDomainObject.AssignedFixture, sourceZonable.AssociatedZone, drawingData, associatedClonedDomainObject.GetAssignedGraphicalObject() as GraphicalFixtureAssignment);
                clonedGraphicalFixtureAssignment.ConfigureGraphicalObjectOnPaste(drawingData);
            }

            // Recounts in both branches, so the pasted assignment's count follows the symbols
            // actually placed.
            associatedClonedDomainObject.AssignedFixture.RecalculateFixtureAssignmentCount(associatedClonedDomainObject);
            AddClonedZoneToCache(associatedClonedDomainObject);
            ClipboardContext.Instance.Cache.Add(this, clonedGraphicalFixtureAssignment);
            this.CopySingleChildProperty(clonedGraphicalFixtureAssignment);
            return clonedGraphicalFixtureAssignment;
        }

        /// <summary>
        /// A pasted symbol that was the connection representative in the copy becomes the default
        /// in its new parent.
        /// </summary>
        internal override void ConfigureGraphicalObjectOnPaste(IShapeData drawingData)
        {
            // Read from the incoming data before the base runs, so the decision rests on the
            // copied symbol's state.
            var isDefault = ((SinglePointData)drawingData).IsConnectionRepresentative;
            base.ConfigureGraphicalObjectOnPaste(drawingData);
            if (isDefault)
            {
                SetFixtureAssignmentAsDefault();
            }            
        }
        
        /// <summary>
        /// Copies the emergency flag; a true flag is copied only when the target's assignment can
        /// be set as emergency, otherwise the target keeps its own value. Example: source true,
        /// target CanSetAsEmergency false, target unchanged.
        /// </summary>
        protected override void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            GraphicalFixtureAssignment fixtureAssignment = (GraphicalFixtureAssignment)target;
            if (!this.IsSetAsEmergency || fixtureAssignment.AssociatedDomainObject.CanSetAsEmergency)
            { 
                fixtureAssignment.IsSetAsEmergency = this.IsSetAsEmergency; 
            }
        }
        #endregion clone and Paste

        // DE1353: We dont want to auto zone FA which are associated with non-exising zones
        // This is to ensure to overcome bulb changed (B -> C) for HID zones
        private void AssignZoneOnClonedZonable(IZonable sourceZonable, FixtureAssignment clonedFixtureAssignment)
        {
            // Nothing happens for stairwell fixtures, for loads that already have a zone, or for
            // load types that do not support zoning.
            IZonable clonedLoad = (IZonable)clonedFixtureAssignment.BelridorParent;
            Area parentArea = (Area)clonedFixtureAssignment.GetAncestorObject(ObjectType.Area);
            if (!clonedFixtureAssignment.AssignedFixture.IsStairwellFixture && clonedLoad.AssociatedZone == null && clonedFixtureAssignment.AssignedFixture.LoadType.DoesLoadTypeSupportZoning())
            {   
                Zone zone = sourceZonable.AssociatedZone;
                // Do not ask for paste option while cut paste of emergency loads / default EM but honor no auto zone option 
                if (!ClipboardContext.Instance.Options.ContainsKey(PasteSpecialStampOptionType.AutoZoneFixtures)
                    || (bool)ClipboardContext.Instance.Options[PasteSpecialStampOptionType.AutoZoneFixtures])
                {
                    // With auto-zoning on, which an absent option counts as, HVAC loads get a
                    // fresh zone of the source zone's type named from the source zone's name;
                    // other loads are zoned with loads of the same fixture in the area.
                    if (clonedFixtureAssignment.AssignedFixture.LoadType.IsHvac())
                    {
                        Zone hvacZone = zone != null ? parentArea.AddNewZone(zone.ObjectType, parentArea.GetNextAvailableNameInList(zone.ObjectType, zone.Name)) : parentArea.AddNewZone();
                        hvacZone.AssignItemInternal((ProjectDomainObjectBase)clonedLoad);
                    }
                    else
                    {
                        // For new-style assignments the assignment itself is zoned, otherwise its
                        // parent load.
                        if (!IsNewStyleAssignment)
                        {
                            parentArea.ZoneLoadsWithSameFixtureInternal((ProjectDomainObjectBase)clonedLoad);
                        }
                        else
                        {
                            parentArea.ZoneLoadsWithSameFixtureInternal(clonedFixtureAssignment);
                        }
                    }
                }
                else
                {
                    // With auto-zoning off, the load joins the zone of another clone from the same
                    // source zone already pasted into this area; failing that, it gets a new zone
                    // of its own.
                    Zone clonedLoadZone = null;

                    if (zone != null)
                    {
                        // Looks for zonables of the source zone, other than the source itself,
                        // that were cloned in this paste, and takes the first clone whose parent
                        // is the target area.
                        IZonable clonedZonable = zone.GetAssignedZonables()
                                                 .Where(zonable => !zonable.Equals(sourceZonable) && ClipboardContext.Instance.Cache.ContainsKey(zonable))
                                                 .Select(zonable => (IZonable)ClipboardContext.Instance.Cache[zonable])
                                                 .FirstOrDefault(zonable => zonable.BelridorParent.Equals(parentArea));
                        if (clonedZonable != null)
                        {
                            clonedLoadZone = clonedZonable.AssociatedZone;
                            clonedLoadZone.AssignZonable(clonedLoad);
                        }
                    }

                    // Reached when the source had no zone or no sibling clone landed in this area.
                    if (clonedLoadZone == null)
                    {
                        clonedLoadZone = parentArea.AddNewZone();
                        clonedLoadZone.AssignItemInternal((ProjectDomainObjectBase)clonedLoad);
                    }
                }
            }
        }

        /// <summary>
        /// The template of this symbol is its fixture, given as a single-item list.
        /// </summary>
        public override IEnumerable<ProjectDomainObjectBase> GetAssociatedTemplate()
        {
            return new List<ProjectDomainObjectBase>() { AssociatedFixture };
        }

        /// <summary>
        /// Only the parent's default symbol can carry a reference note; every other symbol answers
        /// false without asking the base.
        /// </summary>
        protected override bool SupportReferenceNote()
        {
            GraphicalDomainObjectBase defaultGraphicalObject = AssociatedDomainObject.GetDefaultGraphicalObjectOfParent();
            if (defaultGraphicalObject == null || !defaultGraphicalObject.Equals(this))
            {
                return false;
            }

            return base.SupportReferenceNote();
        }
       
        /// <summary>
        /// Static because it works only from the assignment passed in; nothing happens when the
        /// assignment has no ballast link.
        /// </summary>
        private static void UpdateLinkColorAssociation(FixtureAssignment fa)
        {
            Link ballastLink = fa.AssociatedBallastLink;

            if (ballastLink != null)
            {
                ballastLink.UpdateGraphicalLinkColorAssociation((ProjectDomainObjectBase)fa.BelridorParent, false);
            }
        }

        /// <summary>
        /// Refreshes graphics only when the assignment's parent is a switch leg.
        /// </summary>
        private void UpdateParentGraphicalData(FixtureAssignment fa)
        {
            (fa.BelridorParent as SwitchLeg)?.UpdateGraphicalData(new object[] { });
        }

        /// <summary>
        /// Makes this symbol the connection representative only when no other symbol of the parent
        /// already is. Example: two other symbols, one of them representative, so this one is set
        /// false; no other representative, so it is set true.
        /// </summary>
        private void UpdateDefaultBehaviourForGraphicalObjectsOfParent()
        {
            bool parentHasDefaultGraphicalObject = AssociatedDomainObject.GetGraphicalObjectsOfParent()
                .OfType<GraphicalFixtureAssignment>()
                .Any(gfa => !gfa.Equals(this) && ((SinglePointData)gfa.DrawingData).IsConnectionRepresentative);

            if (DrawingData is SinglePointData designLocationInfoData)
            {
                // Data that is not SinglePointData is left unchanged.
                GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData(designLocationInfoData, !parentHasDefaultGraphicalObject);
            }
        }
        
        /// <summary>
        /// Static so the constructor can compute shape data before the base constructor runs; the
        /// provider is built from the assignment's parent, not the assignment.
        /// </summary>
        private static IShapeData GetDefaultShapeData(FixtureAssignment fixtureAssignment, string associatedFixtureName)
        {
            GraphicalSwitchLegShapeDataProvider provider = new GraphicalSwitchLegShapeDataProvider((ProjectDomainObjectBase)fixtureAssignment.BelridorParent, associatedFixtureName);
            IShapeData defaultShapeData = provider.GetDefaultShapeData();
            return defaultShapeData;
        }

        /// <summary>
        /// Moves the area and the given symbols together in one MoveGraphicalShapesCommand on this
        /// symbol's default floor.
        /// </summary>
        public  void MoveZoneInArea(Area area, IEnumerable<GraphicalDomainObjectBase> allGraphicalObjectToMove)
        {
            MoveGraphicalShapesCommandParameter parameter = new MoveGraphicalShapesCommandParameter();
            parameter.AddGraphicalObjectsToMove(new GraphicalDomainObjectParameter(area), allGraphicalObjectToMove.Select(g => new GraphicalDomainObjectParameter(g)).ToList());          
            ICommand command = new MoveGraphicalShapesCommand(DefaultParentFloor, parameter);
            command.Execute();
        }

        /// <summary>
        /// Moves the load's zone into the area: with exactly one symbol the move covers the whole
        /// zone, otherwise only this symbol moves with it.
        /// </summary>
        public void MoveZoneInArea(Area area)
        {
            ICommand command;
            if (this.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count == 1)
            {
                command = new MoveGraphicalShapeCommand(area, (ProjectDomainObjectBase)((IZonable)this.AssociatedDomainObject.BelridorParent).AssociatedZone, true);
            }
            else
            {
                command = new MoveGraphicalShapeCommand(area, (ProjectDomainObjectBase)((IZonable)this.AssociatedDomainObject.BelridorParent).AssociatedZone, this);
            }

            command.Execute();
        }       

        /// <summary>
        /// By default the whole parent load moves; with movingAllFixtures false only this symbol
        /// goes with it.
        /// </summary>
        public void MoveFixtureAssignmentInArea(Area area, bool movingAllFixtures = true)
        {
            ICommand command;
            if (movingAllFixtures)
            {
                command = new MoveGraphicalShapeCommand(area, (ProjectDomainObjectBase)this.AssociatedDomainObject.BelridorParent, true);
            }
            else
            {
                command = new MoveGraphicalShapeCommand(area, (ProjectDomainObjectBase)this.AssociatedDomainObject.BelridorParent, this);
            }

            command.Execute();
        }
       
        /// <summary>
        /// Reacts to changes on the assignment before passing them to the base handler.
        /// </summary>
        protected override void AssociatedDomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "BelridorParent")
            {
                // A new parent means the old subscription points at the wrong object, so the
                // parent handler is hooked again, and the representative flag is recomputed for
                // the new parent's symbols.
                HookPropertyChangeOfParent();
                
                // While moving a fixture assignment between zones interface of FA may change. Update the GD of GFA.
                if (this.AssociatedDomainObject != null)
                {
                    this.UpdateDefaultBehaviourForGraphicalObjectsOfParent();
                }
            }
            else if (e.PropertyName == "FixtureSize")
            {
                // Re-raises the size change on the symbol and redraws it.
                OnPropertyChanged("FixtureSize");
                UpdateGraphicalData(true);
            }
            
            base.AssociatedDomainObject_PropertyChanged(sender, e);
        }        

        /// <summary>
        /// Handles changes raised by the assignment's parent load.
        /// </summary>
        private void BelridorParent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A quantity change is passed on as a change of this symbol and marks it dirty.
            if (e.PropertyName == "TotalFixtureQuantity")
            {
                RaisePropertyChangeAndMarkDirty("TotalFixtureQuantity");
            }
            else if (e.PropertyName == "BallastInterface" || e.PropertyName == "Name")
            {
                UpdateGraphicalData(true);
            }
            else if (e.PropertyName == "IsDeleted")
            {
                ((DomainObjectBase)sender).PropertyChanged -= BelridorParent_PropertyChanged;
            }
            else if (e.PropertyName == "OblaniaCableInfo")
            {
                OnPropertyChanged("OblaniaCableInfo");
            }
        }

        /// <summary>
        /// Removes before adding so that repeated hooking never leaves more than one subscription
        /// on the parent.
        /// </summary>
        internal override void HookPropertyChangeOfParent()
        {
            AssociatedDomainObject.BelridorParent.PropertyChanged -= BelridorParent_PropertyChanged;
            AssociatedDomainObject.BelridorParent.PropertyChanged += BelridorParent_PropertyChanged;
        }

        /// <summary>
        /// Needs an assignment with a parent; it is the counterpart of HookPropertyChangeOfParent.
        /// </summary>
        internal void UnHookPropertyChange()
        {
            AssociatedDomainObject.BelridorParent.PropertyChanged -= BelridorParent_PropertyChanged;
        }

        /// <summary>
        /// False with no assignment, for smart-load fixtures and for fixtures with an integrated
        /// controller.
        /// </summary>
        public override bool SupportsMultipleGraphicalObjects()
        {
            return AssociatedDomainObject != null && !AssociatedDomainObject.AssignedFixture.IsSmartLoadFixture && !AssociatedDomainObject.AssignedFixture.HasIntegratedController;
        }

        /// <summary>
        /// Redraws, rebuilds connections and refreshes cross-floor reference notes for this symbol
        /// alone, in that order.
        /// </summary>
        internal void UpdateDefaultFixtureAssignmentData()
        {
            UpdateGraphicalData(true);
            RecreateConnections();
            DomainObjectUtilities.UpdateCrossFloorReferenceNoteFor(new List<GraphicalDomainObjectBase>() { this });
        }

        /// <summary>
        /// Moves the representative flag to this symbol from the parent's current representative;
        /// returns false and changes nothing when there is no current representative or it is
        /// already this symbol.
        /// </summary>
        public bool SetFixtureAssignmentAsDefault()
        {
            bool isDefaultChanged = false;
            // Searches all symbols of the parent, so the current representative may belong to a
            // sibling assignment.
            GraphicalFixtureAssignment currentDefaultGFA = AssociatedDomainObject.GetGraphicalObjectsOfParent()
                .OfType<GraphicalFixtureAssignment>()
                .FirstOrDefault(gFA => ((SinglePointData)gFA.DrawingData).IsConnectionRepresentative);
            FixtureAssignment fixtureAssignment = AssociatedDomainObject;

            // The assignment default is set first, then the flags swap: the old one cleared, this
            // one set.
            if (currentDefaultGFA != null && !Equals(currentDefaultGFA))
            {
                fixtureAssignment.DefaultAssignedGraphicalObject = this;
                GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)currentDefaultGFA.DrawingData, false);
                GraphicalDeviceConnectionDataManager.Instance.SetOrAddFirstConnectionInfoData((SinglePointData)DrawingData, true);

                // Copied to a list before refreshing, since each refresh rebuilds connections and
                // may change the collection.
                foreach (GraphicalFixtureAssignment gfa in fixtureAssignment.AssignedGraphicalObjectReadOnlyCollection.OfType<GraphicalFixtureAssignment>().ToList())
                {
                    gfa.UpdateDefaultFixtureAssignmentData();
                }

                // The old representative is refreshed separately because it may not belong to this
                // assignment.
                currentDefaultGFA.UpdateDefaultFixtureAssignmentData();
                // Lets the switch leg recompute its ELCD default symbol after the move.
                AssociatedSwitchLeg?.UpdateDefaultGraphicalObjectELCD(null, true, false);
                isDefaultChanged = true;
            }

            return isDefaultChanged;
        }

        #region Set Property Methods

        /// <summary>
        /// Runs pre-validation rules for the property first, then applies the change and returns
        /// the previous value as undo state.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            object undoState;

            switch (propertyName)
            {
                case "DrawingData":
                {
                    undoState = DrawingData;
                    IShapeData shapeData = (IShapeData)propertyValue;

                    // Equal drawing data changes nothing, but the current data is still returned
                    // as undo state.
                    if (DrawingData != null && DrawingData.Equals(shapeData))
                    {
                        break;
                    }

                    SetDrawingDataField(shapeData);
                    // New drawing data can change whether this symbol is the representative, so
                    // that is recomputed before change is raised.
                    this.UpdateDefaultBehaviourForGraphicalObjectsOfParent();
                    RaisePropertyChangeAndMarkDirty("DrawingData");
                    break;
                }

                case IsSetAsEmergencyPropertyName:
                    undoState = this.IsSetAsEmergency;
                    // Acts only when the value really changes, so setting the same value raises
                    // nothing.
                    if ((bool)undoState != (bool)propertyValue)
                    {
                        this.isSetAsEmergency = (bool)propertyValue;
                        this.RaisePropertyChangeAndMarkDirty(IsSetAsEmergencyPropertyName);

                        // Switch legs that allow mixed emergency fixtures recompute their ELCD
                        // info and ELCD default symbol; the second argument is true only for a
                        // non-EcoSystem switch leg when this symbol is the representative.
                        if (DrawingData != null && AssociatedSwitchLeg != null && AssociatedSwitchLeg.CanHaveMixedEmergencyFixtures)
                        {
                            AssociatedSwitchLeg.UpdateELCDInfo(false);
                            var parent = AssociatedSwitchLeg;
                            IEnumerable<GraphicalDomainObjectBase> gdos = null;

                            parent.UpdateDefaultGraphicalObjectELCD(gdos, !AssociatedSwitchLeg.LoadType.IsEcoSystem() && ((SinglePointData)DrawingData).IsConnectionRepresentative, false);
                        }
                    }

                    break;
                default:
                {
                    undoState = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
                }
            }

            return undoState;
        }
        #endregion

        /// <summary>
        /// Runs deletion as a command; the internal method does the work.
        /// </summary>
        public void DeleteFixtureFromFixtureAssignment()
        {
            DeleteFixtureFromFixtureAssignmentCommand command = new DeleteFixtureFromFixtureAssignmentCommand(this);
            command.Execute();
        }

        /// <summary>
        /// This method does not AddCommand. 
        /// It should be called only from DeleteFixtureFromFixtureAssignment or from Undo/Redo Command execution.
        /// </summary>
        internal void DeleteFixtureFromFixtureAssignmentInternal()
        {
            // Worked out before deleting, because removing this symbol changes the symbol count
            // that new style depends on.
            bool isNewStyle = this.AssociatedDomainObject != null && !this.AssociatedDomainObject.IsDeleted && this.IsNewStyleAssignment;

            FixtureAssignment associatedFixtureAssignment = this.AssociatedDomainObject;
            // Deletes through the base, skipping this class's DeleteInternal override.
            base.DeleteInternal();

            // Alter the total count only for new style assignments.
            if (isNewStyle && associatedFixtureAssignment.AssignedGraphicalObjectReadOnlyCollection.Count > 0)
            {
                // New style keeps NumberOfFixtures equal to the symbols left. Example: 3 fixtures
                // with 3 symbols, one deleted, 2 left, count set to 2; when the last symbol goes,
                // the count is not touched.
                associatedFixtureAssignment.SetPropertyInternal("NumberOfFixtures", associatedFixtureAssignment.AssignedGraphicalObjectReadOnlyCollection.Count);
            }
        }

        /// <summary>
        /// Do not delete fixture count when deleting the whole circuit.
        /// </summary>
        protected override void DeleteInternal()
        {
            // While the parent list is deleting all its items, deletion goes through
            // DeleteFixtureFromFixtureAssignmentInternal; in every other case straight to the
            // base.
            if (this.ParentList != null && (this.ParentList as GraphicalDomainObjectList).IsDeletingAll)
            {
                this.DeleteFixtureFromFixtureAssignmentInternal();
                return;
            }

            base.DeleteInternal();
        }

        /// <summary>
        /// Update the cross sheet references of graphical object and recreates
        /// the links to the currently assigned LocationInfoData.
        /// </summary>
        public override void RecreateConnections()
        {
            // After its own connections, the auto-associated controller's default symbol also has
            // its cross-sheet references and connections rebuilt.
            base.RecreateConnections();

            if (this.AssociatedDomainObject.AutoAssociatedController != null)
            {
                GraphicalDomainObjectBase graphicalObject = ((ProjectDomainObjectBase)this.AssociatedDomainObject.AutoAssociatedController).DefaultAssignedGraphicalObject;
                if(graphicalObject != null)
                {
                    graphicalObject.UpdateAllCrossSheetReferences();
                    graphicalObject.RecreateConnections();
                }
            }
        }

        /// <summary>
        /// Keeps the auto-associated controller's default symbol on this symbol's floor by moving
        /// it here when it sits on another floor.
        /// </summary>
        internal override void MoveAssociatedGraphicalObjects()
        {
            var controller = AssociatedDomainObject.AutoAssociatedController as ProjectDomainObjectBase;

            if (controller != null && controller.DefaultAssignedGraphicalObject != null && DefaultParentFloor != controller.DefaultAssignedGraphicalObject.DefaultParentFloor)
            {
                DefaultParentFloor.MoveChildInternal(controller.DefaultAssignedGraphicalObject);
            }
        }

        /// DE1051 - Add cloned zone pasted in another area to Cache
        private void AddClonedZoneToCache(FixtureAssignment clonedAssiciatedDO)
        {
            // Maps the source load's zone to the clone's zone in the clipboard cache, so later
            // pasted items of that zone resolve to the same cloned zone; the first mapping added
            // for a zone is kept.
            Zone zone = ((IZonable)this.AssociatedDomainObject.BelridorParent).AssociatedZone;
            Zone clonedZone = ((IZonable)clonedAssiciatedDO.BelridorParent).AssociatedZone;
            // No mapping when the source load has no zone.
            if (zone != null && !ClipboardContext.Instance.Cache.ContainsKey(zone))
            {
                ClipboardContext.Instance.Cache.Add(zone, clonedZone);
            }
        }

        #region ELCD - FCO

        /// <summary>
        /// To refresh the status of IsDefaultFAForELCD, according to the status of IsSetAsEmergency.
        /// If the switchleg is not marked as ELCD then the IsDefaultForELCD property of Graphical Fixture Assignment will also be set to false.
        /// But still it has to consider the UI update because when we allow mixed emergency load this may happen.
        /// The gives thechance for the other switchleg also
        /// Also some scenarios isNotificationRequired will be true to have Graphical Updated always (Eg. recalulatecircuitCount)
        /// </summary>
        internal void UpdateDefaultFAForELCD(bool isNotificationRequired = false)
        {
            // Starts from false, so any case not handled below clears the flag.
            bool isDefaultFAForELCD = false;

            // Emergency load without controller - a new refresh mechanism 
            // Any number of controller loads can be marked as ELCD, but if there is no controller load we need to have one such load
            // as ELCD even if there are none marked as ELCD
            // What if the ELCD was true and has never been marked as default graphical object for ELCD
            // So we need to update
            if (IsSetAsEmergency && AssociatedFixture.SupportsALCR)
            {
                // A symbol already marked as default stays marked; only an unmarked one is
                // considered for promotion.
                isDefaultFAForELCD = IsDefaultFAForELCD;
                if (!IsDefaultFAForELCD)
                {
                    // Why null check? - As we call this method in Fixture Assignmnet AssociatedDomain AssociatedSwitchLeg.ELCDModelInfo will be null
                    if (AssociatedSwitchLeg?.ELCDModelInfo != null)
                    {
                        IEnumerable<GraphicalDomainObjectBase> gdos;

                        // The candidate set is the switch leg's own symbols, except for EcoSystem
                        // loads on a ballast link, where it spans the symbols of all EcoSystem
                        // switch legs on that link.
                        if (!AssociatedFixture.LoadType.IsEcoSystem() || AssociatedSwitchLeg.AssociatedBallastLink == null)
                        {
                            var graphicalObjects = AssociatedSwitchLeg.GetAssignedGraphicalObjects();
                            gdos = graphicalObjects;
                        }
                        else
                        {
                            gdos = AssociatedSwitchLeg.AssociatedBallastLink.GetAssignedSwitchLegsOnLink(true)
                                                        .Where(swl => swl.LoadType.IsEcoSystem())
                                                        .SelectMany(swl => swl.GetAssignedGraphicalObjects());
                        }

                        // Only symbols whose fixture supports ALCR can be the ELCD default.
                        gdos = gdos.OfType<GraphicalFixtureAssignment>().Where(gfa => gfa.AssociatedFixture.SupportsALCR);
                        // If there are switchlegs marked as ELCD but not having FA we need to consider them
                        // They have to be marked true and it will get removed when updation is being carried
                        if (!gdos.Any(gdo => gdo.IsDefaultGraphicalObjectForELCD()))
                        {
                            // Promotion happens only when no candidate is the ELCD default yet.
                            if (IsNewStyleAssignment)
                            {
                                var defaultGDO = gdos.FirstOrDefault(gdo => ((SinglePointData)((IGraphicalDomainObject)gdo).GetDrawingData()).IsConnectionRepresentative);
                                // New style: this symbol becomes default when there is no
                                // representative, when the representative is not emergency, or
                                // when it is this symbol.
                                isDefaultFAForELCD = defaultGDO == null || !defaultGDO.IsSetAsEmergengy() || defaultGDO == this;
                            }
                            else
                            {
                                // For Smart Load and Standard Integrated controller always mark it as yes
                                if (AssociatedFixture.IsSmartLoadFixture)
                                {
                                    // Smart-load fixtures are always promoted; other fixtures only
                                    // when this is the last emergency symbol among the candidates.
                                    isDefaultFAForELCD = true;
                                }
                                else if (gdos.LastOrDefault(gdo => gdo.IsSetAsEmergengy()) == this)
                                {
                                    isDefaultFAForELCD = true;
                                }
                            }

                        }
                    }
                }
            }

            // Redraws only on a real change, or when the caller asks for a refresh anyway.
            if (IsDefaultFAForELCD != isDefaultFAForELCD)
            {
                IsDefaultFAForELCD = isDefaultFAForELCD;
                UpdateGraphicalData(true);
            }
            else
            {
                if (isNotificationRequired)
                {
                    UpdateGraphicalData(true);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only switch legs that do not allow mixed emergency fixtures force the flag; it follows
        /// the switch leg's emergency mode, and the setter is used only when the value differs.
        /// </summary>
        internal void UpdateEmergencyStatus()
        {
            // Leaves the flag unchanged when the parent is not a switch leg or the switch leg
            // allows mixed fixtures.
            if (AssociatedSwitchLeg != null && !AssociatedSwitchLeg.CanHaveMixedEmergencyFixtures)
            {
                if (AssociatedSwitchLeg.EmergencyModeType.IsEmergencyModeType())
                {
                    if (!IsSetAsEmergency)
                    {
                        IsSetAsEmergency = true;
                    }
                }
                else
                {
                    if (IsSetAsEmergency)
                    {
                        IsSetAsEmergency = false;
                    }
                }
            }
        }
    }
}
