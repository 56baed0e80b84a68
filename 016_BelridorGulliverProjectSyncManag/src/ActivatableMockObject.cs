/*
 * ActivatableMockObject is declared nowhere in the first commit; it is written here from its callers. It is the
 * mock object of a device that a processor activates (a control station device, an enclosure device, a smart lamp,
 * a link): the tweak sync keeps these in their own tree (MockObjectTreeType.ActivatableObject), ProjectSyncManager
 * validates them (ValidateState) and writes them back (SyncState) in SyncActivationTweaks. The activation edits that
 * the processor's modification table carries for such a device are its serial number and serial-number state
 * (IActivatableObject); subclasses name the domain object through UnderlyingDomainObject.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public abstract class ActivatableMockObject : MockObject
    {
        /// <summary>
        /// The parent types that the subclasses' ParentObjectTypeList creates on first access.
        /// </summary>
        protected IList<ObjectType> parentObjectTypeList;

        protected ActivatableMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            var activatableObject = UnderlyingDomainObject as IActivatableObject;
            SerialNumber = new TweakedProperty(TweakType.None, activatableObject?.SerialNumber, activatableObject?.SerialNumber);
            SerialNumberState = new TweakedProperty(TweakType.None, activatableObject?.SerialNumberState, activatableObject?.SerialNumberState);
        }

        /// <summary>
        /// The domain object that this mock object stands for, fetched by DomainObjectId.
        /// </summary>
        protected abstract ProjectDomainObjectBase UnderlyingDomainObject { get; }

        public TweakedProperty SerialNumber { get; set; }

        public TweakedProperty SerialNumberState { get; set; }

        // read by 047's ProjectSyncHelper, which logs the activation data of the mock objects that carry it
        public Belridor.Gulliver.DomainObjects.CcxActivation.ActivatableObjectAnalyticsData ActivationAnalyticsData { get; set; }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            return DomainObjectUtilities.GetDomainObject((uint)ParentId.OldValue, ParentObjectType);
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.SerialNumber:
                    SerialNumber.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                    SerialNumber.TweakType = TweakType.Updated;
                    break;
                case ConfigurationPropertyNumberEnum.SerialNumberState:
                    SerialNumberState.NewValue = (SerialNumberState)Convert.ToInt32(syncObject.UpdatedValue);
                    SerialNumberState.TweakType = TweakType.Updated;
                    break;
            }
        }

        /// <summary>
        /// Valid when the project holds the device and the processor's serial-number state is one the model knows.
        /// </summary>
        internal override void ValidateState()
        {
            IsValid = UnderlyingDomainObject is IActivatableObject
                && (SerialNumberState.NewValue == null || Enum.IsDefined(typeof(SerialNumberState), SerialNumberState.NewValue));
        }

        internal override void SyncState()
        {
            if (UnderlyingDomainObject is not IActivatableObject activatableObject)
            {
                return;
            }

            if (SerialNumber.NewValue != null)
            {
                activatableObject.SerialNumber = (uint)SerialNumber.NewValue;
            }

            if (SerialNumberState.NewValue != null)
            {
                activatableObject.SerialNumberState = (SerialNumberState)SerialNumberState.NewValue;
            }
        }
    }
}
