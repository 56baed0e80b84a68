/*
 * Represents a switch-leg controller that drives HVAC zones on a device. It registers assignment
 * rules for HVAC zones, creates its runtime object on first use, and routes communication to an
 * associated Palladiom thermostat when there is one. Its controller info is looked up in a map of
 * object type and zone configuration type to controller info id, loaded once from the model
 * database and shared by all instances; the output number then gives the component number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects
{
    public class HVACSwitchLegController : SwitchLegController
    {
        #region Fields
        private HVACSwitchLegControllerRuntimeDomainObject hvacSwitchLegControllerRuntimeDomainObject;

        /// <summary>
        /// Shared by all instances; each tuple is (ObjectType, ZoneConfigurationType,
        /// SwitchLegControllerInfoId) and the list is loaded on first access.
        /// </summary>
        private static List<Tuple<int, int, int>> switchLegControllerInfoObjectTypeMapList;
        #endregion

        #region Constructors
        /// <summary>
        /// Registers the assignment and unassignment rules for this type once: compatible
        /// assignment, a unique phantom zone id per cool master, keeping the last third-party zone,
        /// and at most 1000 third-party zones per device.
        /// </summary>
        static HVACSwitchLegController()
        {
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(HVACSwitchLegController),
                typeof(AssignItemCommand), I18NStringKey_DomainObjects_v2.SwitchLegControllerAssignRules);
            UniquePhantomHVACZoneUniqueIDPerCoolMaster.Create(typeof(AssignItemCommand), typeof(HVACSwitchLegController),
                I18NStringKey_DomainObjects_v2.PhantomHVACZoneNotUnique);
            CannotUnassignOrDeleteLastThirdPartyHVACZone.Create(typeof(UnassignItemCommand), typeof(HVACSwitchLegController),
                I18NStringKey_DomainObjects_v2.CannotUnassignOrDeleteLastThirdPartyHVACZone);
            Max1000ThirdPartyHVACZonesOnDevice.Create(typeof(AssignItemCommand), typeof(HVACSwitchLegController),
                I18NStringKey_DomainObjects_v2.Max1000ThirdPartyHVACZonesOnDevice);
        }

        internal HVACSwitchLegController()
        {
            ObjectType = ObjectType.HVACSwitchLegController;
        }

        private HVACSwitchLegController(string name, UInt16 outputNumber, DomainDeviceBase belridorParent)
            : base(ObjectType.HVACSwitchLegController, name, outputNumber, belridorParent)
        {
            ObjectType = ObjectType.HVACSwitchLegController;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (this.hvacSwitchLegControllerRuntimeDomainObject == null)
                {
                    this.hvacSwitchLegControllerRuntimeDomainObject = new HVACSwitchLegControllerRuntimeDomainObject(this);
                }
                return this.hvacSwitchLegControllerRuntimeDomainObject;
            }
        }
        /// <summary>
        /// When we model a single set point stageable pdhu or GP8 blueprint we need to redirect
        /// the messages to the associated PalladiomTstat.
        /// </summary>
        public override DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // Falls back to the base device when no Palladiom thermostat is associated.
                return this.GetAssociatedPalladiomThermostat() ?? base.CommunicationsMasterDevice;
            }
        }

        /// <summary>
        /// Not cached: every access runs the lookup again, though the map list itself is loaded
        /// only once.
        /// </summary>
        public override SwitchLegControllerInfo SwitchLegControllerInfo
        {
            get
            {
                return GetSwitchLegControllerInfoForController();
            }
        }
        #endregion

        /// <summary>
        /// Gets all the SLCtrlInfoObjTypeMaps from the database.
        /// Adds the corresponding element to the list
        /// </summary>
        public static List<Tuple<int, int, int>> SwitchLegControllerInfoObjectTypeMapList
        {
            get
            {
                // Loaded only on the first call and never refreshed afterwards.
                if (switchLegControllerInfoObjectTypeMapList == null)
                {
                    switchLegControllerInfoObjectTypeMapList = new List<Tuple<int, int, int>>();

                    using (IDBProvider dbProvider = DataAccessManager.NewModelInfoProvider("SEL_ALLSLCINFOOBJECTTYPEMAP", true))
                    {
                        IBelridorDataReader reader = dbProvider.ExecuteReader();

                        while (reader.Read())
                        {
                            switchLegControllerInfoObjectTypeMapList.Add(
                                    new Tuple<int, int, int>(
                                        reader.GetNotNullInt32("ObjectType"),
                                        reader.GetNotNullInt32("ZoneConfigurationType"),
                                        reader.GetNotNullInt32("SwitchLegControllerInfoId")));
                        }
                    }
                }

                return switchLegControllerInfoObjectTypeMapList;
            }
        }

        internal static HVACSwitchLegController Create(string name, UInt16 outputNumber, DomainDeviceBase belridorParent)
        {
            return new HVACSwitchLegController(name, outputNumber, belridorParent);
        }

        /// <summary>
        /// Output numbers count from 1: with a first component number of 100, output 3 gives 100 +
        /// 3 - 1 = 102.
        /// </summary>
        public override UInt16 CalculateComponentNumber()
        {
            // The SwitchLegController's ComponentInfo will always contains the number of component of one controller (number of HVACZone could assign on the controller)
            return (UInt16)(this.SwitchLegControllerInfo.ComponentNumberOfFirstSwitchLegController + this.OutputNumber - 1);
        }

        private SwitchLegControllerInfo GetSwitchLegControllerInfoForController()
        {
            SwitchLegControllerInfo switchLegControllerInfo = null;

            ThirdPartyDevice thirdPartyDevice = BelridorParent as ThirdPartyDevice;
            // Third-party devices with HVAC properties use the map, matching this controller's
            // object type and the device's zone configuration type.
            if (thirdPartyDevice != null && thirdPartyDevice.ThirdPartyHVACProperties != null)
            {
                Tuple<int, int, int> controllerInfoObjectTypeMap = SwitchLegControllerInfoObjectTypeMapList.FirstOrDefault(x =>
                        x.Item1 == (int)this.ObjectType &&
                        x.Item2 == (int)thirdPartyDevice.ThirdPartyHVACProperties.ZoneConfigurationType);

                if (controllerInfoObjectTypeMap != null)
                {
                    // The mapped id is then matched against the device model's controller infos;
                    // no match leaves the result null.
                    switchLegControllerInfo = thirdPartyDevice.ModelInfo.SwitchLegControllerInfoList.FirstOrDefault(
                        slc => (long)slc.Id == controllerInfoObjectTypeMap.Item3);
                }
            }
            else
            {
                // Third-party devices without HVAC properties also land here, fail the enclosure
                // cast and fall through to the base info.
                EnclosureDevice enclosureDevice = BelridorParent as EnclosureDevice;
                if (enclosureDevice != null)
                {
                    // An enclosure device always uses the first controller info of its model.
                    switchLegControllerInfo = enclosureDevice.ModelInfo.SwitchLegControllerInfoList.FirstOrDefault();
                }
            }

            // Whenever no specific info is found, the base class's info is returned.
            return switchLegControllerInfo ?? base.SwitchLegControllerInfo;
        }
    }
}
