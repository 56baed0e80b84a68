/*
 * Carries a keypad button engraving change received from the controls and applies it to the
 * engraving position in the project. The constructor copies the current style, icon, position,
 * option and extended id into tweaked properties whose old and new values start equal. The
 * engraving text is read lazily from the parent keypad button. MergeValueTweak records the
 * incoming text, ValidateState checks it against business rules, and AddMockObjectToTreeStructure
 * refuses the position when its area is marked deleted. SyncState writes the text to the domain
 * object, and PrepareDataForReports builds an old-to-new message. Tweaks of type Added or Deleted
 * skip the text validation, sync and report wording.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    using System.Collections.Generic;
    using CoreInfrastructure.Logging;
    using DomainObjects;
    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using Microsoft.Extensions.Logging;

    /// <summary>
    /// Represents EngravingPosition object tweaks.
    /// </summary>
    [BelridorLogging]
    public class EngravingPositionMockObject : MockObject
    {
        /// <summary>
        /// The parent object type list.
        /// </summary>
        private IList<ObjectType> parentObjectTypeList;

        /// <summary>
        /// The engraving text property tweak.
        /// </summary>
        private TweakedProperty engravingText;

        /// <summary>
        /// Going with the assumptions that GroupNumberForAllButtonStichbird is similiar to NumericKeypad in ButtonField enum.
        /// </summary>
        private const int GroupNumberForAllButtonStichbird = 5;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EngravingPositionMockObject" /> class.
        /// </summary>
        /// <param name="objectId">The engraving position id.</param>
        /// <param name="objectType">Type of the keypad button object.</param>
        /// <param name="parentId">The parent id.</param>
        /// <param name="parentObjectType">The parent object type.</param>
        public EngravingPositionMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // Every value starts as null, so when no engraving position is found each tweaked
            // property holds null as both its old and its new value.
            object engravingStyleId = null;
            object iconCharacter = null;
            object iconPosition = null;
            object engravingOption = null;
            object xid = null;

            // The UnderlyingDomainObject getter calls EngravingPosition.Fetch on every read, so
            // this block fetches the position once for the check and once more for each value
            // copied.
            if (this.UnderlyingDomainObject != null)
            {
                // Only the style's Id is kept, not the style object, so the domain object must
                // have an engraving style at this point.
                engravingStyleId = this.UnderlyingDomainObject.EngravingStyle.Id;
                iconCharacter = this.UnderlyingDomainObject.IconCharacter;
                iconPosition = this.UnderlyingDomainObject.IconPosition;
                engravingOption = this.UnderlyingDomainObject.ButtonEngravingOption;
                xid = this.UnderlyingDomainObject.Xid;
            }

            // Old and new values start equal with TweakType.None; only a later write to NewValue,
            // such as the one in SetProperty for the extended id, can make them differ.
            this.EngravingStyleId = new TweakedProperty(TweakType.None, engravingStyleId, engravingStyleId);
            this.IconCharacter = new TweakedProperty(TweakType.None, iconCharacter, iconCharacter);
            this.IconPosition = new TweakedProperty(TweakType.None, iconPosition, iconPosition);
            this.EngravingOption = new TweakedProperty(TweakType.None, engravingOption, engravingOption);
            this.ExtendedObjectId = new TweakedProperty(TweakType.None, xid, xid);
        }

        /// <summary>
        /// Gets the engraving text property tweak.
        /// </summary>
        public TweakedProperty EngravingText
        {
            get
            {
                // The text tweak is built on first read rather than in the constructor. Its old
                // value comes from the first engraving member of the parent keypad button, so that
                // button must exist and have at least one member. Its new value stays null until
                // MergeValueTweak sets it.
                if (this.engravingText == null)
                {
                    this.engravingText = new TweakedProperty(TweakType.None, this.ParentDomainObject.EngravingMembers[0].Text, null);
                }

                return this.engravingText;
            }
        }

        /// <summary>
        /// Gets or sets the engraving style id needs to save in domain object engravingStyle
        /// </summary>
        public TweakedProperty EngravingStyleId { get; set; }

        /// <summary>
        /// Gets or sets the icon character needs to save in domain object's icon character
        /// </summary>
        public TweakedProperty IconCharacter { get; set; }

        /// <summary>
        /// Gets or sets the icon position needs to save in domain object's icon position
        /// </summary>
        public TweakedProperty IconPosition { get; set; }

        /// <summary>
        /// Gets or sets engraving options needs to saved in domain object's button engraving option
        /// </summary>
        public TweakedProperty EngravingOption { get; set; }

        /// <summary>
        /// Gets or sets the extended object Id of the engraving position.
        /// </summary>
        /// <remarks>
        /// The extended object Id is used to uniquely identify engraving position of the indexed button enclosure.
        /// </remarks>
        public TweakedProperty ExtendedObjectId { get; set; }

        /// <summary>
        /// Returns the parent domain object which is a KeypadButton
        /// </summary>
        internal KeypadButton ParentDomainObject => KeypadButton.Fetch((uint)this.ParentId.OldValue);

        /// <summary>
        /// Returns Engraving Position domain object
        /// </summary>
        internal EngravingPosition UnderlyingDomainObject => EngravingPosition.Fetch(this.DomainObjectId);

        /// <summary>
        /// Returns parent object type as keypad button
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList =>
            this.parentObjectTypeList ?? (this.parentObjectTypeList = new List<ObjectType> { ObjectType.Button });

        /// <summary>
        /// Gets the logger of this class.
        /// </summary>
        private static ILogger<EngravingPositionMockObject> Log => BelridorLogging<EngravingPositionMockObject>.Log;

        /// <summary>
        /// Validates engraving position properties the tweak object contains
        /// </summary>
        internal override void ValidateState()
        {
            // Engraving positions are not exposed for added or deleted device.
            if (this.IsTweakforAddedorDeletedDevice())
            {
                // Engraving positions of added or deleted devices are not exposed, so these tweaks
                // count as valid without any text check.
                this.IsValid = true;
                return;
            }

            // The lookup uses Id rather than DomainObjectId. When nothing is found, IsValid keeps
            // the value it already had.
            var engravingPosition = EngravingPosition.Fetch(this.Id);

            if (engravingPosition != null)
            {
                try
                {
                    // PreValidate checks the incoming Text against the business rules for this
                    // type and throws PreValidationException when a rule fails. IsValid is then
                    // left unchanged.
                    BusinessRuleManager.GetInstance().PreValidate(engravingPosition.GetType(), engravingPosition, "Text", this.EngravingText.NewValue);
                    // The position is valid only when its domain object exists and the text really
                    // changed, so unchanged text is never synced.
                    this.IsValid = this.UnderlyingDomainObject != null && this.EngravingText.IsUpdated;
                }
                catch (PreValidationException prevalidateException)
                {
                    Log.LogError(prevalidateException, "Occurs while syncing tweak object for Object Id : {ObjectId} | Object Type : {ObjectType} for values received - Text: {EngravingText}", this.DomainObjectId, this.DomainObjectType, this.EngravingText.NewValue);
                }
            }
        }

        /// <summary>
        /// Resets the Validation State
        /// </summary>
        internal override void ResetValidationState()
        {
            // Clearing the flag matters because ValidateState does not set IsValid when the
            // position is missing or prevalidation throws, so without this an earlier result would
            // carry over.
            this.IsValid = false;
        }

        /// <summary>
        /// Function to merge the tweak values
        /// </summary>
        /// <param name="syncObject">The sync object to let mock object decides which tweak value to merge.</param>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // The property number is read as a NameDomain value. Only Text is merged; any other
            // number returns at once and leaves the tweak type untouched.
            switch ((NameDomain)syncObject.PropertyNumber)
            {
                case NameDomain.Text:
                    this.EngravingText.NewValue = syncObject.UpdatedValue;
                    break;

                default:
                    return;
            }

            // The tweak type becomes Updated only when EngravingText reports an update; otherwise
            // it stays None.
            if (this.EngravingText.IsUpdated)
            {
                this.EngravingText.TweakType = TweakType.Updated;
            }
        }

        /// <summary>
        /// Overridden methode to define engraving position.
        /// </summary>
        /// <returns>returns true if the engraving position is defined</returns>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            var isValid = true;
            // Applies only in the KeypadButton tree. If the mock for the position's parent area is
            // marked Deleted in the current hierarchy, the position is not added. When no such
            // area mock exists, `?.` yields null, the comparison is false, and the base method is
            // used.
            if (currentTreeType == MockObjectTreeType.KeypadButton && this.UnderlyingDomainObject != null &&
                this.MockObjectTrees.FindMockObjectInCurrentHeirarchy(MockObjectTreeType.Area, this.UnderlyingDomainObject.BelridorParent.Id)?.TweakType == TweakType.Deleted)
            {
                isValid = false;
            }
            else
            {
                // This covers other tree types and areas that are not deleted.
                isValid = base.AddMockObjectToTreeStructure(currentTreeType);
            }

            return isValid;
        }

        /// <summary>
        /// Overridden method to sync the state of the engraving position with its underlying domain object.
        /// </summary>
        internal override void SyncState()
        {
            // Engraving Position is not tweaked or synced for added or deleted device.
            if (!this.IsTweakforAddedorDeletedDevice())
            {
                try
                {
                    // Writes the merged text. When setting Text throws PreValidationException, the
                    // error is logged and base.SyncState still runs.
                    this.UnderlyingDomainObject.Text = this.EngravingText.NewValue.ToString();
                }
                catch (PreValidationException e)
                {
                    Log.LogError(e);
                }
            }

            // The base sync runs for every tweak type, including added and deleted devices.
            base.SyncState();
        }

        /// <summary>
        /// Overridden method to sync the state of the Engraving Position's child objects with its underlying domain object.
        /// </summary>
        internal override void SyncChildObjectsState()
        {
        }

        /// <summary>
        /// Prepares report data for an engraving position
        /// </summary>
        internal override ReportInformation PrepareDataForReports()
        {
            if (!this.IsTweakforAddedorDeletedDevice())
            {
                // The report name is formatted from the old and new text. For added or deleted
                // devices, ReportDetails is returned as it already stands.
                this.ReportDetails.DisplayName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.StringIDFWSTR_EngravingPosition_ChangedFrom_ChangedTo_Report_Params, this.EngravingText.OldValue, this.EngravingText.NewValue);
            }

            return this.ReportDetails;
        }

        /// <summary>
        /// Checks whether its device addition or deletion.
        /// </summary>
        private bool IsTweakforAddedorDeletedDevice()
        {
            return this.TweakType == TweakType.Added || this.TweakType == TweakType.Deleted;
        }

        /// <summary>
        /// Gets the associated engraving position domain object.
        /// </summary>
        /// <returns>The associated engraving position domain object.</returns>
        internal override ProjectDomainObjectBase GetUnderlyingDomainObject() => this.UnderlyingDomainObject;

        /// <summary>
        /// An engraving position takes no child objects.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        /// <summary>
        /// Get the parent domain object based on its tree type
        /// </summary>
        /// <param name="treeType">parent tree type</param>
        /// <returns>parent domain object</returns>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            DomainObjectBase parentDomainObject = null;

            // Both the KeypadButton and the Area tree resolve to the keypad button named by the
            // old ParentId value. Any other tree type gives null.
            if (treeType == MockObjectTreeType.KeypadButton || treeType == MockObjectTreeType.Area)
            {
                parentDomainObject = KeypadButton.Fetch((uint)this.ParentId.OldValue);
            }

            return parentDomainObject;
        }

        /// <summary>
        /// Returns the child mock object or the current mock object if it matches the object id.
        /// </summary>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject mockObject = null;

            // The position has no children, so only its own Id matches; any other id returns null.
            if (mockObjectId.Equals(this.Id))
            {
                mockObject = this;
            }

            return mockObject;
        }

        /// <summary>
        /// Sets property for the mock object
        /// </summary>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            // Only the extended id property is accepted, stored as a string. Other property
            // numbers are ignored.
            if (propertyNumber == (uint)EngravingPositionField.XId)
            {
                this.ExtendedObjectId.NewValue = System.Convert.ToString(propertyValue);
            }
        }
    }
}
