/*
 * Holds a DALI emergency switch-leg controller: a switch-leg controller that can be associated
 * with a DALI emergency test group. The static constructor registers two assignment business rules
 * tied to AssignItemCommand. Loading and writing build on the base switch-leg controller, adding
 * the NeedsTransfer flag and three test-timing values. A runtime wrapper object is created on
 * demand and kept, and association callbacks are wired through SetAssociationCallback.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{ 
    /// <summary>
    /// This object is a ModelObject for Daliemergency Switch Leg  
    /// </summary>
    public class DaliEmergencySwitchLegController : SwitchLegController, IAssociationObject<DaliEmergencySwitchLegController, DaliEmergencyTestGroup>
    {
        /// <summary>
        /// Created on the first read of RuntimeDomainObject and reused after that, so each
        /// controller has one runtime wrapper.
        /// </summary>
        Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.DaliEmergencySwitchLegControllerRuntimeDomainObject runtimeDaliEmergencySwitchLegController;

        //---------------------
        public DaliEmergencySwitchLegController()
        {
            ObjectType = ObjectType.DaliEmergencySwitchLegController;
        }
        private DaliEmergencySwitchLegController( String name, UInt16 outputNumber, DomainDeviceBase belridorParent):base(ObjectType.DaliEmergencySwitchLegController, name, outputNumber, belridorParent)
        {
            // Sets the type again after the base constructor has been given the same type.
            ObjectType = ObjectType.DaliEmergencySwitchLegController;
        }

        /// <summary>
        /// This static constructor is call the first time the class is accessed.  Use it
        /// for any one time object setup.
        /// </summary>
        static DaliEmergencySwitchLegController()
        {            
            // Business Rules            
               
            // setup the rule for checking load capacity limit of the SLC selected for a EmergencySCLL
            SwitchLegAssignedToCompatibleSwitchLegController.Create(typeof(DaliEmergencySwitchLegController), typeof(AssignItemCommand), I18NStringKey.DomainObject_AssignableItem_WhySwitchLegControllerWasNotEligibleForDragAndDropToVectSWCctrlInd);
            // Both rules are attached to AssignItemCommand, so they apply when an item is assigned
            // to this controller; each has its own message key.
            PowerAndVoltageCompatibleWithSwitchLegController.Create(typeof(DaliEmergencySwitchLegController), typeof(AssignItemCommand), I18NStringKey.RuleMsg_TempErrorSwitchLegController157_DaliEmergency_22751);  
        }

        /// <summary>
        /// Test Interval or functionalTestInterval value is stored as days already.So this value must be returned as is. 
        /// Any validation of daliEmergencyFunctionalTestInterval  should be pushed to OneYourSpaceStrategies since they decide range.
        /// </summary>
        public byte FunctionalTestInterval
        {
            get
            {
                // Always 0 here, and this is the value WriteProperties writes.
                return (byte)0;
            }
        }

        /// <summary>
        /// Test Interval or daliDurationalTestInterval value is stored as days already.So this value must be returned as is. 
        /// Any validation of daliEmergencyDurationalTestInterval  should be pushed to OneYourSpaceStrategies since they decide range.
        /// </summary>
        public byte DurationalTestInterval
        {
            get
            {
                // Always 0 here, as with FunctionalTestInterval.
                return (byte)0;
            }
        }

        /// <summary>
        /// Returns the DALI emergency prolong time of the domain
        /// </summary>
        public byte ProlongTime
        {
            get
            {
                // Taken from the owning domain on every read rather than stored on the controller.
                return (byte)base.Domain.DaliEmergencyProlongTime;
            }
        }


        #region IRunTimeBridgeableObject Members

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                if (runtimeDaliEmergencySwitchLegController == null)
                {
                    runtimeDaliEmergencySwitchLegController = new Belridor.Gulliver.DomainObjects.RuntimeDomainObjects.DaliEmergencySwitchLegControllerRuntimeDomainObject(this);
                }
                return runtimeDaliEmergencySwitchLegController;
            }
        }

        #endregion

        #region Methods

        //---------------------

        internal static DaliEmergencySwitchLegController Create(string name, UInt16 outputNumber, DomainDeviceBase belridorParent)
        {
            return new DaliEmergencySwitchLegController( name, outputNumber, belridorParent);
        }

        /// <summary>
        /// Runs a parameterless query over the whole project; rows with a null ObjectID are skipped
        /// and duplicates are kept, so two rows with ID 7 give [7, 7].
        /// </summary>
        public static List<UInt32> GetAllAssociatedObjectIDs()
        {
            List<UInt32> assoctdObjIds = new List<UInt32>();
            using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_DaliEmgncySLCsAsstdObjIDs"))
            {
                IBelridorDataReader reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    uint assoctdObjId;
                    uint? assoctdObjIdread = reader.GetUInt32("ObjectID");
                    if (assoctdObjIdread != null)
                    {
                        // Already checked for null, so this is the read value itself.
                        assoctdObjId = assoctdObjIdread.GetValueOrDefault();
                        assoctdObjIds.Add(assoctdObjId);
                    }
                }
            }
            return assoctdObjIds;
        }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            SuppressEvent = true;
            // The base loads the shared switch-leg fields first; only NeedsTransfer is read here.
            base.InitializeFromDatabase(reader);

            needsTransfer = reader.GetBool("NeedsTransfer");

            // Serialization Completed.
            MarkOld();
            // Cached before events are turned back on, so nothing is raised while the object is
            // only partly registered.
            Cache.GetCache().Add(this);
            SuppressEvent = false;
        }

        internal override void WriteProperties(IWriter writer)
        {
            // Base fields are written first, then the emergency-specific values.
            base.WriteProperties(writer);

            //Write the remaining properties
            writer.Write("FunctionalTestInterval", FunctionalTestInterval);
            writer.Write("DurationalTestInterval", DurationalTestInterval);
            writer.Write("ProlongTime", ProlongTime);
            writer.Write("NeedsTransfer", NeedsTransfer);
        }

       public void SetAssociationCallback(AssociationCallbackMethods<DaliEmergencySwitchLegController, DaliEmergencyTestGroup> callbackMethods)
        {
            // The unassign delegate is chosen at the time of this call: with no test group
            // assigned, the null delegate is stored, and a group assigned later does not change
            // what was registered.
            callbackMethods.SetCallbackMethods( 
                GetAssociatedDaliEmergencyTestGroup, SetAssociatedDaliEmergencyTestGroup,
                (LazyLoadedDaliEmergencyTestGroupAssignedTo == null) ? callbackMethods.NullUnassignDelegate :  LazyLoadedDaliEmergencyTestGroupAssignedTo.UnassignDaliEmergencySwitchLegController,
                LoadAssociatedDaliEmergencyTestGroup);
        }
        #endregion
    }
}
