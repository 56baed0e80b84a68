/*
 * Wraps a programming-capable domain object, such as a button or room controller, as a
 * comparison-tree node that owns its presets as child entries. Presets arrive through
 * AddChildInternal as tweaked properties whose NewValue is a PresetMockObject. The same
 * ChildPresets list is then walked for validation reset, child lookup, report building and
 * press-preset syncing. Subclasses supply the underlying object, its press, press-off and
 * double-tap presets and a display name. The base class uses these to decide report visibility, to
 * refuse nodes whose parent area entry is marked deleted, and to name added presets.
 * ReportInformation collects the resulting change summaries, grouped by tweak type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// This is an abstract class to make a mock object for the Programming models
    /// Can be extended for the objects implementing the ProgrammingModel interface 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract partial class ProgrammingModelMockObject<T> : MockObject
    {
        /// <summary>
        /// List of the child presets associated with the programming model
        /// </summary>
        private List<TweakedProperty> childPresets;

        /// <summary>
        /// Built on the first read of AllowDoubleTap and only assigned there, so later changes to
        /// the underlying object's flag are not picked up.
        /// </summary>
        private TweakedProperty allowDoubleTap;

        /// <summary>
        /// List of the parents applicable for programming models
        /// Each of the programming models eg(Button, Joger, OCR) will be associated with parent and
        /// will have this as the parent object type 
        /// </summary>
        protected IList<ObjectType> parentObjectTypeList;
        /// <summary>
        /// Underlying domain object for the mock object
        /// It can be ExtendedButton, ExtentedShade,Joger, OCR etc
        /// </summary>
        internal abstract T UnderlyingDomainObject { get; }

        /// <summary>
        /// Underlying press preset for this programming model
        /// </summary>
        internal abstract Preset PressPreset { get; }

        /// <summary>
        /// Underlying press off preset for this programming model if it supports press off programmings
        /// </summary>
        internal abstract Preset PressOffPreset { get; }

        /// <summary>
        /// Underlying double tap preset for this programming model if it supports double tap programmings
        /// </summary>
        internal abstract Preset DoubleTapPreset { get; }

        /// <summary>
        /// Extended Object ID (ECO Id/GreenMode ID)
        /// </summary>
        public TweakedProperty ExtendedObjectId { get; set; }

        /// <summary>
        /// List of child presets
        /// </summary>
        public List<TweakedProperty> ChildPresets
        {
            get
            {
                // Created lazily so callers can add to or enumerate ChildPresets without a null
                // check.
                if ( childPresets == null )
                {
                    childPresets = new List<TweakedProperty>();
                }
                return childPresets;
            }
        }

        /// <summary>
        /// Allow Double Tap property of the Programing Model
        /// </summary>
        public TweakedProperty AllowDoubleTap
        {
            get
            {
                if ( allowDoubleTap == null )
                {
                    // The pattern match fails when the underlying object is null or is not a
                    // ProgrammingModel, and that case also ends in the null branch below.
                    if ( UnderlyingDomainObject is ProgrammingModel underlyingProgrammingModelObject
                         && underlyingProgrammingModelObject.AllowDoubleTap.HasValue )
                    {
                        // Marked NoTweak because it carries the current domain value, not an edit.
                        allowDoubleTap = new TweakedProperty( TweakType.None, underlyingProgrammingModelObject.AllowDoubleTap.Value );
                    }
                    else
                    {
                        allowDoubleTap = new TweakedProperty( TweakType.None, null ); // For old projects will fetch null value
                    }
                }
                return allowDoubleTap;
            }
        }

        /// <summary>
        /// Constructor for the ProgrammingModelMockObject class
        /// </summary>
        /// <param name="objectId">Id of the domain object</param>
        /// <param name="objectType">Type of the object</param>
        /// <param name="parentId">Parent Id</param>
        /// <param name="parentObjectType">Parent Object Type</param>
        public ProgrammingModelMockObject( uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType )
            : base( objectId, objectType, parentId, parentObjectType )
        {
        }

        /// <summary>
        /// List of the parents applicable for programming models
        /// Each of the programming models eg(Button,Joger,OCR) will be associated with parent and
        /// will have this as the parent object type 
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // Defaults to keypad buttons only, unless a subclass has already assigned the
                // protected field.
                if ( parentObjectTypeList == null )
                {
                    parentObjectTypeList = new List<ObjectType>() { ObjectType.Button };
                }
                return parentObjectTypeList;
            }
        }

        /// <summary>
        /// Returns true if the mock object to be considered in report, otherwise returns false
        /// </summary>
        public override bool IsConfiguredForReport
        {
            get
            {
                // Starts from the base answer and then overrides it by tree: always hidden in the
                // blind and shade trees, always shown in the keypad button tree, and left at the
                // base value in any other tree.
                bool isConfiguredForReport = base.IsConfiguredForReport;

                switch ( CurrentTreeType )
                {
                    case MockObjectTreeType.Blind:
                    case MockObjectTreeType.Shade:
                        {
                            isConfiguredForReport = false;
                        }
                        break;
                    case MockObjectTreeType.KeypadButton:
                        {
                            isConfiguredForReport = true;
                        }
                        break;
                }

                return isConfiguredForReport;
            }
        }

        /// <summary>
        /// The as cast yields null when the underlying object is null or is not a
        /// ProjectDomainObjectBase.
        /// </summary>
        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject as ProjectDomainObjectBase;
        }

        /// <summary>
        /// Looks the parent up in the domain by the originally recorded parent id
        /// (ParentId.OldValue). Only the timeclock and keypad button trees have a parent; every
        /// other tree gets null.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType( MockObjectTreeType treeType )
        {
            DomainObjectBase parentDomainObject = null;
            switch ( treeType )
            {
                case MockObjectTreeType.Timeclock:
                    parentDomainObject = DomainObjects.TimeClockEvent.Fetch( (uint)ParentId.OldValue );
                    break;
                case MockObjectTreeType.KeypadButton:
                    parentDomainObject = DomainObjects.KeypadButton.Fetch( (uint)ParentId.OldValue );
                    break;
                default:
                    break;
            }
            return parentDomainObject;
        }

        internal override void AddChildInternal( ObjectType childType, TweakedProperty childValue )
        {
            // Children of any type other than Preset are ignored.
            if ( childType == ObjectType.Preset )
            {
                // Add the child preset in the list, only if it is not already present
                var oldChildCount = ChildPresets.Where( oldChild => oldChild.Equals( childValue ) ).Count();
                // Duplicates are judged by TweakedProperty.Equals, so adding an equal entry a
                // second time leaves the list unchanged.
                if ( oldChildCount <= 0 )
                {
                    ChildPresets.Add( childValue );
                }
            }
        }

        internal override MockObject FindChildMockObject( uint mockObjectId )
        {
            MockObject mockObject = null;
            // Matches this node first and otherwise returns whatever FindChildMockObjectInList
            // finds among the preset entries.
            if ( mockObjectId.Equals( Id ) )
            {
                mockObject = this;
            }
            else
            {
                mockObject = FindChildMockObjectInList( ChildPresets, mockObjectId );
            }
            return mockObject;
        }

        internal override void ResetValidationState()
        {
            // Clears this node and every child preset so the next validation pass starts over.
            // Every entry's NewValue must be a PresetMockObject, because the cast result is used
            // directly.
            IsValid = false;
            ChildPresets.ForEach( mockObject =>
            {
                ( mockObject.NewValue as PresetMockObject ).ResetValidationState();
            } );
        }

        internal override bool AddMockObjectToTreeStructure( MockObjectTreeType currentTreeType )
        {
            bool isValidated = true;
            // In the keypad button tree, the node is refused if the Area-tree entry for the
            // underlying object's parent is marked Deleted. In every other case, including when
            // that entry is not found, the base class decides.
            if ( currentTreeType == MockObjectTreeType.KeypadButton && UnderlyingDomainObject != null )
            {
                var keypadMockObjectInSync = this.MockObjectTrees.FindMockObjectInCurrentHeirarchy( MockObjectTreeType.Area,
                                                                                                        ( UnderlyingDomainObject as ProgrammingModel ).BelridorParent.Id );
                if ( keypadMockObjectInSync?.TweakType == TweakType.Deleted )
                {
                    isValidated = false;
                    return isValidated;
                }
            }
            isValidated = base.AddMockObjectToTreeStructure( currentTreeType );
            return isValidated;
        }

        /// <summary>
        /// Syncs the mock object state with the domain model
        /// </summary>
        internal override void SyncState()
        {
            base.SyncState();
        }

        /// <summary>
        /// Prepare the mock objects data for the reports
        /// </summary>
        internal override ReportInformation PrepareDataForReports()
        {
            // The report takes its display name from the subclass and then gets one contribution
            // per preset entry.
            base.ReportDetails.DisplayName = GetProgrammingModelName();

            ChildPresets.ForEach( mockObject =>
            {
                var childPresetMockObj = mockObject.NewValue as PresetMockObject;

                //If Child Preset is not configured for the report then update the details in the parent
                //report information to prepare the report
                if ( childPresetMockObj.IsConfiguredForReport )
                {
                    // Added presets are named by their role before their own report is prepared
                    // and filed under the entry's tweak type.
                    if ( mockObject.TweakType == TweakType.Added )
                    {
                        childPresetMockObj.ReportDetails.DisplayName = GetAddedPresetName( childPresetMockObj.Id );
                    }
                    // Adds the details to the current report in context
                    base.ReportDetails.AddChildReportDetails( mockObject.TweakType, childPresetMockObj.PrepareDataForReports() );
                }
                else
                {
                    // A preset hidden from the report adds no entry of its own. Its prepared child
                    // reports are merged straight into this report and keep their tweak-type
                    // grouping.
                    childPresetMockObj.PrepareDataForReports();
                    base.ReportDetails.AddChildReportDetails( ( childPresetMockObj as MockObject ).ReportDetails.ChildReportDetails );
                }
            } );

            return ReportDetails;
        }

        private string GetAddedPresetName( uint presetID )
        {
            string presetName = string.Empty;
            // Maps the preset to its role through GetPresetType. A role not listed gives an empty
            // name, and so does double tap when the underlying object has no AllowDoubleTap value.
            switch ( GetPresetType( presetID ) )
            {
                case PresetMockObjectType.OnPreset:
                    presetName = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.ProgrammingModel_PressPreset_DisplayName );
                    break;
                case PresetMockObjectType.OffPreset:
                    presetName = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.ProgrammingModel_PressOffPreset_DisplayName );
                    break;
                case PresetMockObjectType.DoubleTap:
                    var programmingModel = UnderlyingDomainObject as ProgrammingModel;
                    if ( programmingModel.AllowDoubleTap.HasValue )
                    {
                        presetName = BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.DoubleTapPreset );
                    }
                    break;
            }
            return presetName;
        }

        /// <summary>
        /// Check if press preset programmings should be synced with other presets underneath the programming model,
        /// and syncs this way if applicable
        /// </summary>
        protected void SynPressPresetProgrammingWithOtherPresets()
        {
            // Runs only when the model has a preset that mirrors the press preset: a double-tap
            // preset on a room controller, or a double-tap or press-off preset on a button. Any
            // other object type never syncs.
            if ( ShouldSyncPressOnProgrammingWithOtherPresets() )
            {
                if ( UnderlyingDomainObject is ProgrammingModel underlyingProgrammingModelObject && PressPreset != null )
                {
                    // Uses the first child preset entry whose role is Press; if there is none,
                    // nothing is synced.
                    PresetMockObject pressPresetMO = GetPresetMockObjectOfPresetType( PresetMockObjectType.OnPreset );
                    if ( pressPresetMO != null )
                    {
                        // Only assignments added in the edited copy are pushed to the dependent
                        // presets. Modified or unchanged ones are left alone.
                        IEnumerable<PresetAssignmentMockObject> presetAssignmentMOList
                                    = pressPresetMO.ChildPresetAssignments.Where( pa => pa.TweakType == TweakType.Added )
                                                                        .Select( pa => pa.NewValue as PresetAssignmentMockObject )
                                                                        .ToList();

                        foreach ( PresetAssignmentMockObject presetAssignmentMO in presetAssignmentMOList )
                        {
                            // Matches each added assignment to the live press preset by id.
                            // Assignments not found there are skipped.
                            PresetAssignment presetAssignment = PressPreset.ObservablePresetAssignments.FirstOrDefault( pa => pa.Id == presetAssignmentMO.Id );
                            if ( presetAssignment != null )
                            {
                                int index = PressPreset.ObservablePresetAssignments.IndexOf( presetAssignment );
                                // Reports the assignment as an ItemAdded change at its current
                                // position in ObservablePresetAssignments. The underlying object
                                // then updates its dependent presets the same way it does for a
                                // fresh insertion.
                                underlyingProgrammingModelObject.UpdateDependentPresetsOnPressPresetProgrammingChange(
                                                        presetAssignment, index, BelridorListChangedType.ItemAdded );
                            }
                        }
                    }
                }
            }
        }

        private bool ShouldSyncPressOnProgrammingWithOtherPresets()
        {
            bool shouldSync = false;
            switch ( ObjectType )
            {
                case ObjectType.RoomController:
                    shouldSync = DoubleTapPreset != null;
                    break;
                case ObjectType.Button:
                    shouldSync = DoubleTapPreset != null || PressOffPreset != null;
                    break;
            }
            return shouldSync;
        }

        private PresetMockObject GetPresetMockObjectOfPresetType( PresetMockObjectType presetMockObjectType )
        {
            // Returns the first preset entry whose role matches, or null when none does. If
            // several entries share a role, the earliest added wins.
            var pressPreset = ChildPresets.FirstOrDefault( mockObject => GetPresetType( ( mockObject.NewValue as PresetMockObject ).Id ) == presetMockObjectType );
            PresetMockObject pressPresetMO = null;
            if ( pressPreset != null )
            {
                pressPresetMO = pressPreset.NewValue as PresetMockObject;
            }
            return pressPresetMO;
        }

        /// <summary>
        /// Supplies the display name that PrepareDataForReports puts on this node's report.
        /// </summary>
        protected abstract string GetProgrammingModelName();

        /// <summary>
        /// The role of one of the model's presets, by its id: the press (on) preset, the press-off preset or the
        /// double-tap preset; None for any other id. Models whose presets are laid out otherwise override it.
        /// </summary>
        protected virtual PresetMockObjectType GetPresetType(uint presetID)
        {
            if (PressPreset?.Id == presetID) return PresetMockObjectType.OnPreset;
            if (PressOffPreset?.Id == presetID) return PresetMockObjectType.OffPreset;
            if (DoubleTapPreset?.Id == presetID) return PresetMockObjectType.DoubleTap;
            return PresetMockObjectType.None;
        }
    }

    /// <summary>
    /// View holder to display the report for the mock object
    /// </summary>
    public class ReportInformation
    {
        /// <summary>
        /// Gets the display name for the report
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets the list of propeties for the report information
        /// </summary>
        public Dictionary<TweakType, List<object>> PropertyReportDetails { get; set; }

        /// <summary>
        /// Constructor of Report information 
        /// </summary>
        public ReportInformation()
        {
            // Both maps start empty, so the Add methods can key into them directly.
            PropertyReportDetails = new Dictionary<TweakType, List<object>>();
            ChildReportDetails = new Dictionary<TweakType, List<ReportInformation>>();
        }

        /// <summary>
        /// Gets the Child report information group by TweakType
        /// </summary>
        public Dictionary<TweakType, List<ReportInformation>> ChildReportDetails { get; private set; }

        /// <summary>
        /// Adds the report information childs group by tweak type
        /// </summary>
        /// <param name="tweakType"> ProjectSync TweakType</param>
        /// <param name="reportInformation">instance of report information</param>
        public void AddChildReportDetails( TweakType tweakType, ReportInformation reportInformation )
        {
            // Files the child under its tweak type and creates the list on first use. For example,
            // two Added calls and one Deleted call give two keys, with lists of two and one.
            if ( ChildReportDetails.Keys.Contains( tweakType ) )
            {
                ChildReportDetails[tweakType].Add( reportInformation );
            }
            else
            {
                ChildReportDetails.Add( tweakType, new List<ReportInformation>() { reportInformation } );
            }
        }

        /// <summary>
        /// Adds the report information childs group by tweak type
        /// </summary>
        /// <param name="details">Dictionary of Tweak type vs Report information</param>
        public void AddChildReportDetails( Dictionary<TweakType, List<ReportInformation>> details )
        {
            // Merges key by key. A key new to this instance takes the caller's list object itself,
            // so later additions here also show up in the source dictionary.
            foreach ( var key in details.Keys )
            {
                if ( ChildReportDetails.Keys.Contains( key ) )
                {
                    ChildReportDetails[key].AddRange( details[key] );
                }
                else
                {
                    ChildReportDetails.Add( key, details[key] );
                }
            }
        }

        /// <summary>
        /// Returns the List of properties in the report portioned as per the group of Tweaks
        /// </summary>
        /// <param name="propertyDisplayValue">Property value to be added in the report details</param>
        public void AddPropertyDetails( object propertyDisplayValue )
        {
            // Properties given without a group are filed as Updated.
            this.AddPropertyDetails( TweakType.Updated, propertyDisplayValue );
        }

        /// <summary>
        /// Returns the List of properties in the report portioned as per the group of Tweaks
        /// </summary>
        /// <param name="tweakType">Group of the Tweaks</param>
        /// <param name="propertyDisplayValue">Property value to be added in the report details</param>
        public void AddPropertyDetails( TweakType tweakType, object propertyDisplayValue )
        {
            // Same grouping as AddChildReportDetails: append to the list for an existing key,
            // otherwise start a one-item list.
            if ( this.PropertyReportDetails.ContainsKey( tweakType ) )
            {
                this.PropertyReportDetails[tweakType].Add( propertyDisplayValue );
            }
            else
            {
                this.PropertyReportDetails.Add( tweakType, new List<object>() { propertyDisplayValue } );
            }
        }
    }

    public class PresetReportInformation : ReportInformation
    {
        public string AssignableItemName { get; set; }
    }
}
