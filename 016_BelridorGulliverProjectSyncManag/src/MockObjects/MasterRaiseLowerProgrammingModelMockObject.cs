/*
 * Represents a master raise/lower programming model on a keypad button during sync. The
 * constructor records the model's current values as unchanged tweaked properties. SetProperty then
 * stores incoming processor values as new values, ValidateState checks that they convert to
 * defined enum members, and SyncState writes them back to the project model. The model is fetched
 * again by id on every access, so it reflects the project's current state.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager.MockObjects
{
    internal class MasterRaiseLowerProgrammingModelMockObject : ProgrammingModelMockObject<MasterRaiseLowerProgrammingModel>
    {
        /// <summary>
        /// Each property starts with old and new values equal and TweakType.None. If no model
        /// exists for the id, every value starts as null.
        /// </summary>
        public MasterRaiseLowerProgrammingModelMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            string Xid = null;
            LedLogicType? ledLogicType = null;
            bool? useReverseLedLogic = null;
            RaiseLowerDirection? raiseLowerDirection = null;
            LightingControlType? lightingControlType = null;

            MasterRaiseLowerProgrammingModel domainObject = UnderlyingDomainObject;
            if (domainObject != null)
            {
                Xid = domainObject.Xid;
                ledLogicType = domainObject.LedLogic;
                useReverseLedLogic = domainObject.UseReverseLedLogic;
                raiseLowerDirection = domainObject.Direction;
                lightingControlType = domainObject.LightingControlType;
            }

            ExtendedObjectId = new TweakedProperty(TweakType.None, Xid, Xid);
            LedLogic = new TweakedProperty(TweakType.None, ledLogicType, ledLogicType);
            UseReverseLedLogic = new TweakedProperty(TweakType.None, useReverseLedLogic, useReverseLedLogic);
            Direction = new TweakedProperty(TweakType.None, raiseLowerDirection, raiseLowerDirection);
            LightingControlType = new TweakedProperty(TweakType.None, lightingControlType, lightingControlType);

        }

        #region Mock Object Properties
        public TweakedProperty LedLogic { get; set; }

        public TweakedProperty UseReverseLedLogic { get; set; }

        public TweakedProperty Direction { get; set; }

        public TweakedProperty LightingControlType { get; set; }

        #endregion

        /// <summary>
        /// Only a keypad button is accepted as parent.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList => new ObjectType[] {  ObjectType.Button };

        /// <summary>
        /// The "as" cast returns null when the id belongs to a different kind of programming model,
        /// and callers check for that null.
        /// </summary>
        internal override MasterRaiseLowerProgrammingModel UnderlyingDomainObject => ProgrammingModel.Fetch(DomainObjectId) as MasterRaiseLowerProgrammingModel;

        /// <summary>
        /// This model takes no children, so any child passed in is ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue) { }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            DomainObjectBase parentObject = base.GetParentDomainObjectForTreeType(treeType);
            // For the Area tree, the parent is the keypad button fetched by the old parent id
            // rather than the one the base class returns.
            if (treeType == MockObjectTreeType.Area)
                parentObject = KeypadButton.Fetch((uint)ParentId.OldValue);
            return parentObject;
        }

        /// <summary>
        /// This model exposes no press, press-off or double-tap preset.
        /// </summary>
        internal override Preset PressPreset => null;
        internal override Preset PressOffPreset => null;
        internal override Preset DoubleTapPreset => null;

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        protected override string GetProgrammingModelName()
        {
            // The name is the raise label followed directly by the lower label, with no separator
            // added.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MasterRaiseLabel) + BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MasterLowerLabel);
        }

        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            // Raw values are converted to each property's type. XID is assigned straight to
            // NewValue, while the others go through SetPropertyInternal. Property numbers not
            // listed here are ignored.
            switch ((PropertyName)propertyNumber)
            {
                case PropertyName.XID:
                    ExtendedObjectId.NewValue = Convert.ToString(propertyValue);
                    break;
                case PropertyName.LedLogic:
                    SetPropertyInternal(LedLogic, (LedLogicType)Convert.ToUInt32(propertyValue));
                    break;
                case PropertyName.UseReverseLedLogic:
                    SetPropertyInternal(UseReverseLedLogic, Convert.ToBoolean(propertyValue));
                    break;
                case PropertyName.RaiseLowerDirection:
                    // Direction is converted through UInt64, while the other enum values are
                    // converted through UInt32.
                    SetPropertyInternal(Direction, (RaiseLowerDirection)Convert.ToUInt64(propertyValue));
                    break;
                case PropertyName.LightingControlType:
                    SetPropertyInternal(LightingControlType, (LightingControlType)Convert.ToUInt32(propertyValue));
                    break;
            }
        }

        internal override void ValidateState()
        {
            // Only LedLogic, LightingControlType and Direction are checked; XID and
            // UseReverseLedLogic are not. For example, a LedLogic value cast from a number that is
            // not a member of LedLogicType makes IsValid false.
            bool isValid = ValidateCastingToEnums();
            IsValid = isValid ? true : false;
        }

        internal override void SyncState()
        {
            // Nothing is written when the model no longer exists. XID is never written back here.
            MasterRaiseLowerProgrammingModel domainObject = UnderlyingDomainObject;
            if (domainObject != null)
            {
                domainObject.SetProperty("LedLogic", LedLogic.NewValue);
                domainObject.SetProperty("UseReverseLedLogic", UseReverseLedLogic.NewValue);
                domainObject.LightingControlType = (LightingControlType)LightingControlType.NewValue;
                domainObject.SetProperty("Direction", Direction.NewValue);
            }
        }

        private bool ValidateCastingToEnums()
        {
            return (Enum.IsDefined(typeof(LedLogicType), LedLogic.NewValue) &&
                    Enum.IsDefined(typeof(LightingControlType), LightingControlType.NewValue) &&
                    Enum.IsDefined(typeof(RaiseLowerDirection), Direction.NewValue));
        }
    }
}
