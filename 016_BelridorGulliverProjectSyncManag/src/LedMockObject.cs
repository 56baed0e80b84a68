/*
 * Tracks one LED received from the processor as a mock object. The constructor copies the matching
 * project Led's values into TweakedProperty pairs whose old and new values start equal, and uses
 * nulls when the project has no such Led. SetProperty and MergeValueTweak then overwrite new
 * values by property number. ValidateState checks the enum-valued properties, and SyncState writes
 * some of the new values back to the Led. In every tree its parent is the ControlStationDevice
 * named by ParentId, and it takes no children.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Microsoft.Extensions.Logging;

using Belridor.Gulliver.CoreInfrastructure.Logging;
using LedType = Belridor.Gulliver.DomainObjects.LedType;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class LedMockObject : MockObject
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Public Properties

        public TweakedProperty SortOrder { get; set; }

        public TweakedProperty StatusOnIntensity { get; set; }

        public TweakedProperty NightlightIntensity { get; set; }

        public TweakedProperty LedNumber { get; set; }

        public TweakedProperty LedNumberOnLink { get; set; }

        public TweakedProperty ActiveLedState { get; set; }

        public TweakedProperty InactiveLedState { get; set; }

        public TweakedProperty LedType { get; set; }

        public TweakedProperty ExtendedObjectID { get; set; }


        /// <summary>
        /// Looked up again by DomainObjectId on each access. It is null when the project has no Led
        /// with that id, which is also the case where the base constructor sets TweakType to Added.
        /// </summary>
        internal Led UnderlyingDomainObject
        {
            get { return Led.Fetch(DomainObjectId); }
        }

        /// <summary>
        /// Builds a new one-entry list on every call, so only ControlStationDevice mocks from the
        /// processor are considered as parents.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get { return new List<ObjectType> { ObjectType.ControlStationDevice }; }
        }
        #endregion Public Properties

        #region Public Methods

        public LedMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // Every value stays null when no project Led exists, so a newly added LED starts with
            // null old and new values until SetProperty fills them.
            object sortOrder = null;
            object stausOnIntensity = null;
            object nightlightIntensity = null;
            object ledNumber = null;
            object ledNumberOnLink = null;
            object activeLedLed = null;
            object inactiveLedLed = null;
            object ledType = null;
            object ExID = null;

            if (UnderlyingDomainObject != null) { 
                ExID = UnderlyingDomainObject.Xid;
                sortOrder = UnderlyingDomainObject.SortOrder;
                stausOnIntensity = UnderlyingDomainObject.StatusOnIntensity;
                nightlightIntensity = UnderlyingDomainObject.NightlightIntensity;
                ledNumber = UnderlyingDomainObject.LedNumber;
                ledNumberOnLink = UnderlyingDomainObject.LedNumberOnLink;
                activeLedLed = UnderlyingDomainObject.ActiveLedState;
                inactiveLedLed = UnderlyingDomainObject.InactiveLedState;
                ledType = UnderlyingDomainObject.LedType;
            }

            // Old and new start equal with TweakType None, so IsUpdated only becomes true once a
            // later SetProperty or MergeValueTweak supplies a different value.
            SortOrder = new TweakedProperty(TweakType.None, sortOrder, sortOrder);
            StatusOnIntensity = new TweakedProperty(TweakType.None, stausOnIntensity, stausOnIntensity);
            NightlightIntensity = new TweakedProperty(TweakType.None, nightlightIntensity, nightlightIntensity);

            LedNumber = new TweakedProperty(TweakType.None, ledNumber, ledNumber);
            LedNumberOnLink = new TweakedProperty(TweakType.None, ledNumberOnLink, ledNumberOnLink);
            ActiveLedState = new TweakedProperty(TweakType.None, activeLedLed, activeLedLed);
            InactiveLedState = new TweakedProperty(TweakType.None, inactiveLedLed, inactiveLedLed);
            LedType = new TweakedProperty(TweakType.None, ledType, ledType);
            ExtendedObjectID = new TweakedProperty(TweakType.None, ExID, ExID);
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        /// <summary>
        /// The tree type is ignored. ParentId.OldValue holds the uint passed to the constructor,
        /// which is what the unboxing cast expects.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            return ControlStationDevice.Fetch((uint) ParentId.OldValue);
        }
        #endregion Public Methods

        /// <summary>
        /// LEDs are leaves, so any child passed in is discarded.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }

        /// <summary>
        /// Property numbers 1 to 8 go through SetPropertyInternal, which marks the property Updated
        /// when the new value differs from the old one. Any other number is ignored.
        /// </summary>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                // The extended id is written directly, so its TweakType stays None even when the
                // value changes.
                case 9:
                    ExtendedObjectID.NewValue = propertyValue;
                    break;
                case 1:
                    SetPropertyInternal(SortOrder, propertyValue);
                    break;
                case 2:
                    SetPropertyInternal(StatusOnIntensity, propertyValue);
                    break;
                case 3:
                    SetPropertyInternal(NightlightIntensity, propertyValue);
                    break;
                case 4:
                    SetPropertyInternal(LedNumber, propertyValue);
                    break;
                case 5:
                    SetPropertyInternal(LedNumberOnLink, propertyValue);
                    break;
                case 6:
                    SetPropertyInternal(ActiveLedState, propertyValue);
                    break;
                case 7:
                    SetPropertyInternal(InactiveLedState, propertyValue);
                    break;
                case 8:
                    SetPropertyInternal(LedType, propertyValue);
                    break;
            }
        }
        /// <summary>
        /// Only a LedNumberOnLink update is merged. The value is converted to UInt16 first, so a
        /// value above 65535 makes Convert.ToUInt16 throw.
        /// </summary>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.LedNumberOnLink:
                    SetPropertyInternal(LedNumberOnLink, Convert.ToUInt16(syncObject.UpdatedValue));
                    break;
            }
        }

        /// <summary>
        /// Writes only NightlightIntensity, LedNumberOnLink and the two LED states, and does
        /// nothing when no project Led exists.
        /// </summary>
        internal override void SyncState()
        {
            Led led = UnderlyingDomainObject;
            if (led != null)
            {
                led.SetProperty("NightlightIntensity", NightlightIntensity.NewValue);
                led.SetProperty("LedNumberOnLink", Convert.ToUInt16(LedNumberOnLink.NewValue));
                led.ActiveLedState = (LedState)ActiveLedState.NewValue;
                led.InactiveLedState = (LedState)InactiveLedState.NewValue;
            }
        }

        /// <summary>
        /// The object is valid only when both LED states are defined LedState members and LedType
        /// is a defined LedType member. For example, an ActiveLedState number that matches no
        /// LedState member makes it invalid and logs the object id.
        /// </summary>
        internal override void ValidateState()
        {
            bool flag;
            string value = "ActiveLedState, InactiveLedState, LedType";
            // Inside this class LedType is also a property name, but typeof needs a type, so
            // typeof(LedType) resolves to the aliased enum.
            if (Enum.IsDefined(typeof(LedState), ActiveLedState.NewValue) &&
            Enum.IsDefined(typeof(LedState), InactiveLedState.NewValue) &&
            Enum.IsDefined(typeof(LedType), LedType.NewValue))
            {
                flag = true;
            }
            else
            {
                // The interpolation inserts the fixed type list, while the doubled braces leave
                // {ObjectId} as a logging placeholder that is filled with Id.
                Log.LogInformation($"Found invalid enum value for one of these types - {value} or found invalid info id for Object Id = {{ObjectId}}", Id);
                flag = false;
            }
            IsValid = flag;
        }
    }
}
