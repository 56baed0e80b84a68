/*
 * Tracks incoming changes to a button group under a control station device and writes them to the
 * project's ButtonGroup. The constructor reads the current domain values into tweaked properties,
 * with the same value as both old and new. SetProperty records new values as they arrive.
 * ValidateState checks the info id and that the numeric values fit their enums. SyncState then
 * copies the new values onto the domain object.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class ButtonGroupMockObject : MockObject
    {
        public ButtonGroupMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // Each value stays null when the button group does not exist in the project yet, so a
            // newly added group starts with empty tracked values.
            object extendedObjectId = null;
            object sortOrder = null;
            object notes = null;
            object buttonGroupProgrammingType = null;
            object groupType = null;
            object raiseLowerEvent = null;
            object standAloneButtonGroupInfoId = null;
            object buttonGroupInfoId = null;

            var domainObject = UnderlyingDomainObject;
            if (domainObject != null)
            {
                extendedObjectId = domainObject.Xid;
                sortOrder = domainObject.SortOrder;
                notes = domainObject.Notes;
                buttonGroupProgrammingType = domainObject.ButtonGroupProgrammingType;
                groupType = domainObject.ButtonGroupType;
                raiseLowerEvent = domainObject.LastButtonPressRaiseLowerEvent;
                // The standalone template info is optional, so only its id is read, through a
                // null-conditional. The tracked value is then null when no template is set.
                standAloneButtonGroupInfoId = domainObject.StandAloneQSTemplateButtonGroupInfo?.Id;
                buttonGroupInfoId = domainObject.ButtonGroupInfoId;
            }

            ExtendedObjectID = new TweakedProperty(TweakType.None, extendedObjectId, extendedObjectId);
            SortOrder = new TweakedProperty(TweakType.None, sortOrder, sortOrder);
            Notes = new TweakedProperty(TweakType.None, notes, notes);
            ButtonGroupProgrammingType = new TweakedProperty(TweakType.None, buttonGroupProgrammingType, buttonGroupProgrammingType);
            GroupType = new TweakedProperty(TweakType.None, groupType, groupType);
            AllowRaiseLowerEvent = new TweakedProperty(TweakType.None, raiseLowerEvent, raiseLowerEvent);
            StandaloneQsTemplateButtonGroupInfoIdProcessor = new TweakedProperty(TweakType.None, standAloneButtonGroupInfoId, standAloneButtonGroupInfoId);
            // Unlike the other properties, this one gets ButtonGroupInfo.Fetch.
            // IsTweakedPropertyValid in ValidateState uses it to check the id.
            ButtonGroupInfoID = new ModelInfoObjectsTweakedProperty<ButtonGroupInfo>(ButtonGroupInfo.Fetch, TweakType.None, buttonGroupInfoId, buttonGroupInfoId);
        }

        #region Public Properties

        public TweakedProperty ExtendedObjectID { get; set; }

        public TweakedProperty SortOrder { get; set; }

        public TweakedProperty Notes { get; set; }

        public TweakedProperty ButtonGroupProgrammingType { get; set; }

        public TweakedProperty GroupType { get; set; }

        public TweakedProperty AllowRaiseLowerEvent { get; set; }

        public TweakedProperty StandaloneQsTemplateButtonGroupInfoIdProcessor { get; set; }

        public ModelInfoObjectsTweakedProperty<ButtonGroupInfo> ButtonGroupInfoID { get; set; }

        #endregion

        #region Internal Methods
        /// <summary>
        /// Fetched by DomainObjectId on every access. It is null when the project has no such
        /// button group, and SyncState checks for that.
        /// </summary>
        internal ButtonGroup UnderlyingDomainObject => ButtonGroup.Fetch(DomainObjectId);

        internal override IEnumerable<ObjectType> ParentObjectTypeList => new[] {ObjectType.ControlStationDevice};

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // Always resolves the control station device from ParentId.OldValue, ignoring the tree
            // type, which matches the single parent type allowed above.
            return ControlStationDevice.Fetch((uint)ParentId.OldValue);
        }

        /// <summary>
        /// Left empty, so child tweaks reported for a button group are ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        internal override void SetProperty(uint propertyNumber, Object propertyValue)
        {
            switch (propertyNumber)
            {
                case (uint)ButtonGroupPropertyNumberEnum.ExtendedObjectId:
                    // The extended object id is assigned directly, while every other property goes
                    // through the base SetPropertyInternal. Unknown property numbers are ignored.
                    ExtendedObjectID.NewValue = propertyValue;
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.SortOrder:
                    SetPropertyInternal(SortOrder, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.Notes:
                    SetPropertyInternal(Notes, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.ButtonGroupProgrammingType:
                    SetPropertyInternal(ButtonGroupProgrammingType, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.ButtonGroupType:
                    SetPropertyInternal(GroupType, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.LastButtonPressRaiseLowerEvent:
                    SetPropertyInternal(AllowRaiseLowerEvent, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.StandAloneButtonGroupInfoId:
                    SetPropertyInternal(StandaloneQsTemplateButtonGroupInfoIdProcessor, propertyValue);
                    break;
                case (uint)ButtonGroupPropertyNumberEnum.ButtonGroupInfoId:
                    SetPropertyInternal(ButtonGroupInfoID, propertyValue);
                    break;
            }
        }

        internal override void SyncState()
        {
            var buttonGroup = UnderlyingDomainObject;
            if (buttonGroup != null)
            {
                // Only notes, programming type, group type, raise/lower event and standalone
                // template info are written here. The casts depend on ValidateState having
                // confirmed the enum values.
                buttonGroup.SetProperty("Notes", Notes.NewValue);
                buttonGroup.ButtonGroupProgrammingType = (Belridor.Gulliver.DomainObjects.ButtonGroupProgrammingType) ButtonGroupProgrammingType.NewValue;
                buttonGroup.ButtonGroupType = (Belridor.Gulliver.InfoObjects.ModelInfo.ButtonGroupType) GroupType.NewValue;
                buttonGroup.LastButtonPressRaiseLowerEvent = (Belridor.Gulliver.DomainObjects.LastButtonPressRaiseLowerEventType ) AllowRaiseLowerEvent.NewValue;
                // The template info is looked up by the tracked id after converting it to uint.
                buttonGroup.StandAloneQSTemplateButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.Fetch(Convert.ToUInt32(StandaloneQsTemplateButtonGroupInfoIdProcessor.NewValue));
            }
        }

        internal override void ValidateState()
        {
            bool isValid;
            // Both checks must pass. The info id check runs first, and the && skips the enum check
            // when it fails.
            if (ButtonGroupInfoID.IsTweakedPropertyValid() && ValidateNumbersCastingToEnums())
            {
                isValid =  true;
            }
            else
            {
                Log.LogInformation(
                    @"Found invalid enum value for one of these types - ButtonGroupProgrammingType, ButtonGroupType, LastButtonPressRaiseLowerEventType or found invalid info id for Object Id = {ObjectId}", Id);
                isValid = false;
            }
            
            IsValid = isValid;
        }

        /// <summary>
        /// Enum.IsDefined checks each boxed new value against the enum's defined members. The
        /// &amp;&amp; stops at the first value that is not defined.
        /// </summary>
        private bool ValidateNumbersCastingToEnums()
        {
            return Enum.IsDefined(typeof(ButtonGroupProgrammingType), ButtonGroupProgrammingType.NewValue) &&
                   Enum.IsDefined(typeof(ButtonGroupType), GroupType.NewValue) &&
                   Enum.IsDefined(typeof(LastButtonPressRaiseLowerEventType), AllowRaiseLowerEvent.NewValue);
        }


        #endregion

        private static ILogger<ButtonGroupMockObject> Log
        {
            get
            {
                return BelridorLogging<ButtonGroupMockObject>.Log;
            }
        }
    }
}
