/*
 * Wraps one stored LED controller so that proposed changes to its intensities, feedback and flash
 * timings, sort order, extended id and LED mode can be recorded, checked and written back. Unlike
 * the keypad types shown, it has no constructor that copies stored values, so every property
 * starts unset until code outside this class assigns it. SetProperty maps property numbers onto
 * the properties, ValidateState checks only the model info, and SyncState writes the seven
 * intensity and timing values to the stored controller by property name.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// This class represents a Mock Object of LED Controller.
    /// </summary>
    [BelridorLogging]
    internal class LedControllerMockObject : MockObject
    {
        #region Properties
        /// <summary>
        /// Object's extended unique id which can be used by other objects for reference
        /// </summary>
        public TweakedProperty ExtendedObjectID { get; set; }
        /// <summary>
        /// Allows sorting the value in UI
        /// </summary>
        public TweakedProperty SortOrder { get; set; }
        /// <summary>
        /// Filled from the DefaultNightLightLevel property number in SetProperty.
        /// </summary>
        public TweakedProperty DefaultNightlightIntensity { get; set; }
        /// <summary>
        /// Filled from the DefaultStatusOnLevel property number in SetProperty.
        /// </summary>
        public TweakedProperty DefaultStatusOnIntensity { get; set; }
        /// <summary>
        /// Written back by SyncState under the name "FakeFeedbackTime".
        /// </summary>
        public TweakedProperty FakeFeedbackTime { get; set; }
        /// <summary>
        /// Flash one off time
        /// </summary>
        public TweakedProperty FlashOneOffTime { get; set; }
        /// <summary>
        /// Flash one on time
        /// </summary>
        public TweakedProperty FlashOneOnTime { get; set; }
        /// <summary>
        /// Flash two off time
        /// </summary>
        public TweakedProperty FlashTwoOffTime { get; set; }
        /// <summary>
        /// Flash two on time
        /// </summary>
        public TweakedProperty FlashTwoOnTime { get; set; }

        /// <summary>
        /// Set through the LedMode property number and checked by ValidateState. It is never
        /// written by SyncState.
        /// </summary>
        public ModelInfoObjectsTweakedProperty<ModelInfo> ModelInfoID { get; set; }

        /// <summary>
        /// Underlying devices
        /// </summary>
        internal Belridor.Gulliver.DomainObjects.LedController UnderlyingDomainObject
        {
            get
            {
                // Calls Fetch on every access; SyncState returns early when the result is null.
                return DomainObjects.LedController.Fetch(this.DomainObjectId);
            }
        }

        internal override IEnumerable<Infrastructure.DomainObjectFramework.ObjectType> ParentObjectTypeList
        {
            get
            {
                // Only a Device can be the parent; a new array is returned on each read.
                return new Infrastructure.DomainObjectFramework.ObjectType[] { Infrastructure.DomainObjectFramework.ObjectType.Device };
            }
        } 

        /// <summary>
        /// Logger used by ValidateState to record a rejected model info id.
        /// </summary>
        private static ILogger<LedControllerMockObject> Log
        {
            get
            {
                return BelridorLogging<LedControllerMockObject>.Log;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes each property's old value from the stored controller, as KeypadControllerMockObject does; with no stored
        /// controller every property starts with null values.
        /// </summary>
        public LedControllerMockObject(uint objectId, Infrastructure.DomainObjectFramework.ObjectType objectType, uint parentId, Infrastructure.DomainObjectFramework.ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            object extendedObjectId = null, sortOrder = null, nightlight = null, statusOn = null, fakeFeedbackTime = null,
                flashOneOff = null, flashOneOn = null, flashTwoOff = null, flashTwoOn = null, modelInfoId = null;
            LedController controller = UnderlyingDomainObject;
            if (controller != null)
            {
                extendedObjectId = controller.Xid;
                sortOrder = controller.SortOrder;
                nightlight = controller.DefaultNightlightIntensity;
                statusOn = controller.DefaultStatusOnIntensity;
                fakeFeedbackTime = controller.FakeFeedbackTime;
                flashOneOff = controller.FlashOneOffTime;
                flashOneOn = controller.FlashOneOnTime;
                flashTwoOff = controller.FlashTwoOffTime;
                flashTwoOn = controller.FlashTwoOnTime;
                modelInfoId = controller.LedControllerInfo?.ModelInfo?.Id;
            }

            ExtendedObjectID = new TweakedProperty(TweakType.None, extendedObjectId, extendedObjectId);
            SortOrder = new TweakedProperty(TweakType.None, sortOrder, sortOrder);
            DefaultNightlightIntensity = new TweakedProperty(TweakType.None, nightlight, nightlight);
            DefaultStatusOnIntensity = new TweakedProperty(TweakType.None, statusOn, statusOn);
            FakeFeedbackTime = new TweakedProperty(TweakType.None, fakeFeedbackTime, fakeFeedbackTime);
            FlashOneOffTime = new TweakedProperty(TweakType.None, flashOneOff, flashOneOff);
            FlashOneOnTime = new TweakedProperty(TweakType.None, flashOneOn, flashOneOn);
            FlashTwoOffTime = new TweakedProperty(TweakType.None, flashTwoOff, flashTwoOff);
            FlashTwoOnTime = new TweakedProperty(TweakType.None, flashTwoOn, flashTwoOn);
            ModelInfoID = new ModelInfoObjectsTweakedProperty<ModelInfo>(ModelInfo.Fetch, TweakType.None, modelInfoId, modelInfoId);
        }
        #endregion

        #region Internal Methods
        internal override Belridor.Gulliver.DomainObjects.ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }
        internal override Belridor.Gulliver.DomainObjects.DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // For every tree type, the parent is the ControlStationDevice fetched by the parent
            // id's old value.
            return DomainObjects.ControlStationDevice.Fetch((uint)ParentId.OldValue);
        }

        /// <summary>
        /// Child objects are ignored at this level.
        /// </summary>
        internal override void AddChildInternal(Infrastructure.DomainObjectFramework.ObjectType childType, TweakedProperty childValue)
        {
            // Removed from this level as physical button layout is part of button groups and button groups will be added only in blank templates.
        }

        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                // Xid is written straight into ExtendedObjectID.NewValue, bypassing
                // SetPropertyInternal; unknown property numbers are ignored.
                case LedControllerMOProperties.Xid: ExtendedObjectID.NewValue = propertyValue; break;
                case LedControllerMOProperties.SortOrder: SetPropertyInternal(SortOrder, propertyValue); break;

                case LedControllerMOProperties.DefaultNightLightLevel: SetPropertyInternal(DefaultNightlightIntensity, propertyValue); break;
                case LedControllerMOProperties.DefaultStatusOnLevel: SetPropertyInternal(DefaultStatusOnIntensity, propertyValue); break;
                case LedControllerMOProperties.FakeFeedbackTime: SetPropertyInternal(FakeFeedbackTime, propertyValue); break;
                case LedControllerMOProperties.FlashOne_OffTime: SetPropertyInternal(FlashOneOffTime, propertyValue); break;
                case LedControllerMOProperties.FlashOne_OnTime: SetPropertyInternal(FlashOneOnTime, propertyValue); break;
                case LedControllerMOProperties.FlashTwo_OffTime: SetPropertyInternal(FlashTwoOffTime, propertyValue); break;
                case LedControllerMOProperties.FlashTwo_OnTime: SetPropertyInternal(FlashTwoOnTime, propertyValue); break;
                // The LedMode property number fills ModelInfoID, the only property that
                // ValidateState checks.
                case LedControllerMOProperties.LedMode: SetPropertyInternal(ModelInfoID, propertyValue); break;
            }
        }

        /// <summary>
        /// Writes each new value under its stored property name with no conversion. The sort order,
        /// extended id and model info are not written here.
        /// </summary>
        internal override void SyncState()
        {
            LedController MO = UnderlyingDomainObject;
            if (MO == null) { return; }
            MO.SetProperty("DefaultNightlightIntensity", DefaultNightlightIntensity.NewValue);
            MO.SetProperty("DefaultStatusOnIntensity", DefaultStatusOnIntensity.NewValue);
            MO.SetProperty("FakeFeedbackTime", FakeFeedbackTime.NewValue);
            MO.SetProperty("FlashOneOffTime", FlashOneOffTime.NewValue);
            MO.SetProperty("FlashOneOnTime", FlashOneOnTime.NewValue);
            MO.SetProperty("FlashTwoOffTime", FlashTwoOffTime.NewValue);
            MO.SetProperty("FlashTwoOnTime", FlashTwoOnTime.NewValue);
        }

        /// <summary>
        /// Validity depends only on ModelInfoID. A failure logs the object id and marks the
        /// controller invalid.
        /// </summary>
        internal override void ValidateState()
        {
            if (ModelInfoID.IsTweakedPropertyValid())
            {
                IsValid = true;
            }
            else
            {
                Log.LogInformation("Invalid modelinfo id found for {ObjectId}", Id);
                IsValid = false;
            }
        }
        #endregion
    }
}
