/*
 * Holds the button groups that belong to one owning device. Fetch reads the owner's groups by its
 * id, replaces the owner with a freshly fetched object of its type, and adds each row as a cached
 * or new ButtonGroup. The AddNew and InsertNew overloads create a group parented to the current
 * owner, named either by the caller or by GetNextObjectName, and then append it or place it at an
 * index.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.DomainObjects
{
    [BelridorLogging]
    internal class ButtonGroupList : DomainObjectListBase<ButtonGroup, ProjectDomainObjectBase>
    {
        public ButtonGroupList(ProjectDomainObjectBase parent, string listName)
            : base(parent, listName)
        {
            // DefaultItemBaseName is read from the localized strings when the list is built. The
            // invalid-owner error below also uses it.
            DefaultItemBaseName = BelridorI18NReader.GetReader().GetInstance().GetString(BelridorI18NStringID.ButtonGroup_DefaultItemBaseName);
        }

        public override void Fetch()
        {
            // Passes the owner's own id and type, so the switch always sees the owner's current
            // type.
            this.FetchButtonGroupList(this.OwnerOfTheList.Id, this.OwnerOfTheList.ObjectType);
        }

        private void FetchButtonGroupList(uint parentDeviceId, ObjectType parentDeviceType)
        {
            try
            {
                // An owner that is still new is skipped: no query runs and the list stays as it
                // was.
                if (!this.OwnerOfTheList.IsNew)
                {
                    using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ButtonGroupsInDevice"))
                    {
                        dbProvider.Add("@InpParentDeviceID", parentDeviceId);

                        PCDesigner.DatabaseAccessServices.IBelridorDataReader belridorDataReader = dbProvider.ExecuteReader();

                        // Each supported owner type maps to the fetch call for its class. For
                        // example, an IRKeypadDevice or PalladiomKeypadDevice owner is refetched
                        // as a ControlStationDevice, and all three sensor types go through
                        // Sensor.Fetch.
                        switch (parentDeviceType)
                        {
                            case ObjectType.ControlStationDevice:
                            case ObjectType.IRKeypadDevice:
                            case ObjectType.KeypadInterface:
                            case ObjectType.PalladiomKeypadDevice:
                            case ObjectType.SentivaKeypadDevice:
                                this.OwnerOfTheList = ControlStationDevice.Fetch(parentDeviceId);
                                break;
                            case ObjectType.TouchscreenKeypadDevice:
                                this.OwnerOfTheList = TouchscreenKeypadUserInterface.Fetch(parentDeviceId);
                                break;
                            case ObjectType.EnclosureDevice:
                                this.OwnerOfTheList = EnclosureDevice.Fetch(parentDeviceId);
                                break;
                            case ObjectType.MainRepeaterDevice:
                                this.OwnerOfTheList = Processor.FetchProcessor(parentDeviceId);
                                break;
                            case ObjectType.ThirdPartyDevice:
                                this.OwnerOfTheList = ThirdPartyDevice.FetchThirdPartyDevice(parentDeviceId);
                                break;
                            case ObjectType.BelridorConnectBridge:
                                this.OwnerOfTheList = BelridorConnectBridge.FetchBelridorConnectBridge(parentDeviceId);
                                break;
                            case ObjectType.OccupancyVacancySensorDevice:
                            case ObjectType.MotionSensorDevice:
                            case ObjectType.LightLevelSensorDevice:
                                this.OwnerOfTheList = Sensor.Fetch(parentDeviceId);
                                break;
                            default:
                                // Any other owner type throws here, inside the try, so the
                                // exception is logged by the catch block and rethrown before any
                                // row is read.
                                throw new BelridorInvalidArgumentException(BelridorI18NStringID.ButtonGroup_InvalidOwnerObjectType, this.OwnerOfTheList.ObjectType, DefaultItemBaseName);
                        }


                        // Notifications stay off on the refetched owner for the whole loop, so
                        // adding N rows does not raise N list-changed events. They are turned back
                        // on after the last row.
                        this.OwnerOfTheList.SuppressListChangedEvent = true;

                        while (belridorDataReader.Read())
                        {
                            // A row for a group that is already cached yields the cached instance
                            // rather than a second object.
                            ButtonGroup buttonGroup = ButtonGroup.CreateNewIfNotInCacheElseReturnCachedVersion(belridorDataReader);
                            base.Add(buttonGroup);
                        }

                        this.OwnerOfTheList.SuppressListChangedEvent = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Null-conditional access is used for the owner id and type, since the failure may
                // come before or after the owner was replaced.
                Log.LogError(ex, "Id of the OwnerOfTheList: {OwnerId} and type of the OwnerOfTheList {OwnerType}", OwnerOfTheList?.Id, OwnerOfTheList?.ObjectType);
                if (this.OwnerOfTheList is Sensor sensor)
                {
                    Log.LogInformation("Exception occur on adding Sensor with Id: {SensorId} Type: {SensorType}", sensor.ModelInfo.Id, sensor.ModelInfo.BelridorModelNumberBase);
                }
                // The original exception is rethrown after logging, so callers still receive it.
                throw;
            }
        }

        /// <summary>
        /// The new group gets a generated name, takes the template by named argument, is parented
        /// to the current owner and is appended at the end.
        /// </summary>
        public ButtonGroup AddNew(ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate)
        {
            var button = ButtonGroup.Create(GetNextObjectName(), buttonGroupInfo, buttonGroupTemplate: buttonGroupTemplate, belridorParent: this.OwnerOfTheList);

            this.Add(button);

            return button;
        }
        public ButtonGroup AddNew(ButtonGroupInfo buttonGroupInfo)
        {
            var button = ButtonGroup.Create(GetNextObjectName(), buttonGroupInfo: buttonGroupInfo, belridorParent: this.OwnerOfTheList);

            this.Add(button);

            return button;
        }

        /// <summary>
        /// This method and the phantom and voice-command methods below create their own group types
        /// with a generated name and the owner, then append them through the base Add.
        /// </summary>
        internal DynamicButtonGroup AddNewDynamicButtonGroup(TouchscreenButtonGroupInfo buttonGroupInfo)
        {
            var newButtonGroup = DynamicButtonGroup.Create(GetNextObjectName(), this.OwnerOfTheList, buttonGroupInfo);
            base.Add(newButtonGroup);
            return newButtonGroup;
        }
        internal PhantomButtonGroup AddNewPhantomButtonGroup()
        {
            var phantomButtonGroup = PhantomButtonGroup.Create(GetNextObjectName(), this.OwnerOfTheList);
            base.Add(phantomButtonGroup);
            return phantomButtonGroup;
        }
        internal VoiceCommandButtonGroup AddNewVoiceCommandButtonGroup()
        {
            var voiceCommandButtonGroup = VoiceCommandButtonGroup.Create(GetNextObjectName(), this.OwnerOfTheList);
            base.Add(voiceCommandButtonGroup);
            return voiceCommandButtonGroup;
        }

        /// <summary>
        /// Places the new group at the given index instead of at the end.
        /// </summary>
        public ButtonGroup InsertNew(int index, ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate)
        {
            var button = ButtonGroup.Create(GetNextObjectName(), buttonGroupInfo, buttonGroupTemplate, this.OwnerOfTheList);

            this.Insert(index, button);

            return button;
        }
        /// <summary>
        /// The caller's name is used as given, so GetNextObjectName is not consulted.
        /// </summary>
        public ButtonGroup AddNew(string name, ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate)
        {
            var button = ButtonGroup.Create(name, buttonGroupInfo, buttonGroupTemplate, this.OwnerOfTheList);

            this.Add(button);

            return button;
        }
        public ButtonGroup InsertNew(int index, string name, ButtonGroupInfo buttonGroupInfo, ButtonGroupTemplate buttonGroupTemplate)
        {
            var button = ButtonGroup.Create(name, buttonGroupInfo, buttonGroupTemplate, this.OwnerOfTheList);

            this.Insert(index, button);

            return button;
        }

        private static ILogger<ButtonGroupList> Log
        {
            get
            {
                return BelridorLogging<ButtonGroupList>.Log;
            }
        }
    }
}
