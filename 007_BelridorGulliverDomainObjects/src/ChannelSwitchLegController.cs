/*
 * Holds up to three nullable DMX channel numbers and a sort position for one controller output,
 * with its business rules registered once in the static constructor. Every property write goes
 * through SetPropertyInternal, which runs pre-validation, stores the value and raises change
 * events. For an RGB switch leg it also derives the second and third channel from the first.
 * Loading runs from LoadAllObjectsFromDB into the shared cache, then InitializeFromDatabase fills
 * the fields directly. SetAvailableChannelNumbers scans sibling controllers on the same enclosure
 * to pick free channels, and the sort-order methods keep positions consistent across assign and
 * unassign.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Objects of this class represents the channel switch leg controller for DMX product.
    /// It has three Channel properties 
    /// </summary>
    public class ChannelSwitchLegController : SwitchLegController
    {
        #region Fields

        /// <summary>
        /// A null channel field means that channel is not in use; NumberOfChannels counts only the
        /// non-null ones.
        /// </summary>
        private ushort? aChannel;
        private ushort? bChannel;
        private ushort? cChannel;
        /// <summary>
        /// Zero is the value used for a controller with no assigned switch leg, as
        /// UpdateCustomSortOrderOnUnassign shows.
        /// </summary>
        private int customSortOrder;

        /// <summary>
        /// Sizes the availability array in SetAvailableChannelNumbers, where channel n is stored at
        /// index n - 1, so valid channels run from 1 to 512.
        /// </summary>
        public const int MaxChannelsCount = 512;

        #endregion
        #region Constructors 

        /// <summary>
        /// Default constructor
        /// </summary>
        internal ChannelSwitchLegController()
        {
            // The parameterless constructor has no base arguments, so the object type must be set
            // here before database loading fills the rest.
            ObjectType = ObjectType.ChannelSwitchLegController;
        }

        /// <summary>
        /// Constructor taking name, output number and parent device as parameters
        /// </summary>
        /// <param name="name">Name</param>
        /// <param name="outputNumber">output number</param>
        /// <param name="belridorParent">parent device</param>
        private ChannelSwitchLegController(string name, UInt16 outputNumber, DomainDeviceBase belridorParent)
            : base(ObjectType.ChannelSwitchLegController, name, outputNumber, belridorParent)
        {
            // The type is also passed to the base constructor above; both paths leave the same
            // value.
            ObjectType = ObjectType.ChannelSwitchLegController;
        }

        #endregion

        #region Business Rule CreateAssociation

        /// <summary>
        /// Static constructor to manage associate our rules with the object
        /// </summary>
        static ChannelSwitchLegController()
        {
            // Assigned switchleg controller  must be compatible to its switchleg
            SwitchLegAssignedToCompatibleSwitchLegController.Create(
                  typeof(ChannelSwitchLegController),
                  typeof(AssignItemCommand),
                  I18NStringKey.UiObjects_SwitchLegAssignedToCompatibleSwitchLegController);

            // Max number of controlled zones cannot be exceeded
            MaxChannelCountOnDMX.Create(
                  typeof(ChannelSwitchLegController),
                  typeof(AssignItemCommand),
                  I18NStringKey.DomainObjects_MaxChannelCountOnDMX);

            #region ( Channel Number Proprties )
            // Channel property cannot be blank & should be greater than or equal to 1 and less than or equal to 512
            MaxChannelCountOnDMX.Create(
               typeof(ChannelSwitchLegController),
               "AChannel",
               I18NStringKey.DomainObjects_MaxChannelCountOnDMX);

            // One range rule is registered per channel property, so B and C are checked even when
            // they were derived from A for an RGB load.
            ChannelNumberRangeFrom1To512.Create(
               typeof(ChannelSwitchLegController),
               "AChannel",
               I18NStringKey.DomainObjects_ChannelNumberRangeFrom1To512);

            ChannelNumberRangeFrom1To512.Create(
               typeof(ChannelSwitchLegController),
               "BChannel",
               I18NStringKey.DomainObjects_ChannelNumberRangeFrom1To512);

            ChannelNumberRangeFrom1To512.Create(
               typeof(ChannelSwitchLegController),
               "CChannel",
               I18NStringKey.DomainObjects_ChannelNumberRangeFrom1To512);

            // Every Channel property should be unique within the DMX product (Enclosure device)
            ChannelNumberUniqueInSameDevice.Create(
               typeof(ChannelSwitchLegController),
               "AChannel",
               I18NStringKey.DomainObjects_ChannelNumberUniqueInSameDevice);

            // Uniqueness is registered separately for A, B and C, so a derived B or C channel that
            // collides with a sibling's channel is also caught.
            ChannelNumberUniqueInSameDevice.Create(
               typeof(ChannelSwitchLegController),
               "BChannel",
               I18NStringKey.DomainObjects_ChannelNumberUniqueInSameDevice);

            ChannelNumberUniqueInSameDevice.Create(
               typeof(ChannelSwitchLegController),
               "CChannel",
               I18NStringKey.DomainObjects_ChannelNumberUniqueInSameDevice);

            // Unlike the other rules, this one is created without a type, property or message key.
            ChannelNumberUnassignedForSwitchLeg.Create();
            #endregion

            // This rule and the two after it are keyed on AssignItemCommand, so they apply when a
            // switch leg is assigned rather than when a channel is edited.
            MaxAssignedZoneCountOnLink.Create(
               typeof(ChannelSwitchLegController),
               typeof(AssignItemCommand),
               I18NStringKey.DomainObjects_MaximumZoneAreAssignedOnLink);

            PowerAndVoltageCompatibleWithSwitchLegController.Create(
               typeof(ChannelSwitchLegController),
               typeof(AssignItemCommand),
               I18NStringKey.DomainObjects_SwitchLegAssignedToIllegalSwitchLegController);

            SingleRoomLinkRestrictionsRule.Create(
               typeof(AssignItemCommand),
               typeof(ChannelSwitchLegController),
               I18NStringKey.DomainObjects_RoomLinkRestrictionsRuleMsg);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get number of channels beeing used
        /// </summary>
        public ushort NumberOfChannels 
        {
            // Counts non-null channels, not a contiguous range: A = 5, B = null, C = 7 gives 2.
            get
            {
                ushort noOfChannels = 0;
                if (aChannel.HasValue)
                    noOfChannels++;
                if (bChannel.HasValue)
                    noOfChannels++;
                if (cChannel.HasValue)
                    noOfChannels++;

                return noOfChannels;
            }
        }

        public ushort? AChannel
        {
            get { return aChannel; }
            // The setter passes the name string "AChannel", which must match the case label in
            // SetPropertyInternal or the write falls through to the base class.
            set { SetProperty("AChannel", value); }
        }

        public ushort? BChannel
        {
            get { return bChannel; }
            // Internal setter: code outside this assembly can change only A, which matches the RGB
            // path where B and C follow from A.
            internal set { SetProperty("BChannel", value); }
        }

        public ushort? CChannel
        {
            get { return cChannel; }
            internal set { SetProperty("CChannel", value); }
        }

        public int CustomSortOrder
        {
            get { return customSortOrder; }
            // Setting the same value again raises no change event, because SetPropertyInternal
            // compares before storing.
            set { SetProperty("CustomSortOrder", value); }
        }

        /// <summary>
        /// Create new Channel switch leg controller
        /// </summary>
        /// <param name="name">name</param>
        /// <param name="outputNumber">output number</param>
        /// <param name="belridorParent">parent device</param>
        /// <returns>new channel switch leg controller</returns>
        internal static ChannelSwitchLegController Create(string name, UInt16 outputNumber, DomainDeviceBase belridorParent)
        {
            // The only way code outside the class reaches the private three-argument constructor.
            return (new ChannelSwitchLegController(name, outputNumber, belridorParent));
        }
        
        #endregion

        #region IDomainObject Implementations

        /// <summary>
        /// read the channelswitchlegpcontroller properties from database
        /// </summary>
        /// <param name="reader">database reader</param>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // Fields are assigned directly rather than through the setters, so no pre-validation
            // or dirty marking happens during load.
            SuppressEvent = true;
            base.InitializeFromDatabase(reader);
            // A null column leaves the field at its current value, which is null for a freshly
            // constructed object.
            if (reader.GetUInt16("AChannel").HasValue)
                aChannel = reader.GetUInt16("AChannel");

            if (reader.GetUInt16("BChannel").HasValue)
                bChannel = reader.GetUInt16("BChannel");

            if (reader.GetUInt16("CChannel").HasValue)
                cChannel = reader.GetUInt16("CChannel");

            // GetNotNullInt32 is only called after HasValue is confirmed; a null column leaves the
            // sort order at 0.
            if (reader.GetInt32("CustomSortOrder").HasValue)
                customSortOrder = reader.GetNotNullInt32("CustomSortOrder"); 

            // MarkOld and the cache add come only after all fields are read, so a cached instance
            // is always fully populated.
            MarkOld();
            Cache.GetCache().Add(this);
            // Events are re-enabled only after the whole load; an exception in between leaves
            // SuppressEvent true.
            SuppressEvent = false;
        }

        /// <summary>
        /// Write channelswitchlegcontroller property
        /// </summary>
        /// <param name="writer">writer</param>
        internal override void WriteProperties(IWriter writer)
        {
            base.WriteProperties(writer);
            // NumberOfChannels is derived, not stored, yet it is written alongside the three
            // channels so readers get the count directly.
            writer.Write("NumberOfChannels", NumberOfChannels);
            writer.Write("AChannel", AChannel);
            writer.Write("BChannel", BChannel);
            writer.Write("CChannel", CChannel);
            writer.Write("CustomSortOrder", CustomSortOrder);
        }

        /// <summary>
        /// Only a controller with an assigned switch leg, on a product that is not RadioRa, takes
        /// the base compile path. Every other case just records this Id in ObjectToProcessorMap.
        /// </summary>
        public override void CompileProcessorsToTransferTo()
        {
            //  The following check is only for DMX as currently 
            //  even in the Scene controller the goober links are marked to unassigned
            //  in this case scene controller is not added to the processor
            if (AssignedSwitchLeg != null &&
                !(GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()))
                base.CompileProcessorsToTransferTo();
            else
                ObjectToProcessorMap.Add(this.Id);
        }

        /// <summary>
        /// Set properties
        /// </summary>
        /// <param name="propertyName">property name</param>
        /// <param name="propertyValue">property value</param>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            object oldValue;
            // Pre-validation receives the proposed value before any field changes, so rules see
            // the new value against the current state.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
            switch (propertyName)
            {
                case "AChannel":
                    oldValue = this.AChannel;
                    // Null clears the channel; any other value goes through Convert.ToUInt16,
                    // which throws OverflowException for values outside 0 to 65535. The 1 to 512
                    // range is left to the registered rules.
                    ushort? aNewValue = (propertyValue != null) ? Convert.ToUInt16(propertyValue) : (ushort?)null;
                    if (aNewValue != null && this.AssignedSwitchLeg != null && this.AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE)
                    {
                        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, "BChannel", (ushort)(aNewValue + 1));
                        BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, "CChannel", (ushort)(aNewValue + 2));
                    }
                    // When the old value is null, only a non-null new value is stored. Null to
                    // null therefore raises no event, while a non-null old value is replaced by
                    // any different value, including null.
                    if (oldValue != null)
                    {
                        if ((ushort)(oldValue) != aNewValue)
                        {
                            this.aChannel = aNewValue;
                            RaisePropertyChangeAndMarkDirty("AChannel");
                            // For an RGB load, B and C always follow A: setting A to 10 gives B =
                            // 11 and C = 12 with a change event for each. Clearing A to null also
                            // clears B and C.
                            if (this.AssignedSwitchLeg != null && this.AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE)
                            {
                                this.bChannel = (this.aChannel != null) ? (ushort)(this.aChannel + 1) : this.aChannel;
                                this.cChannel = (this.aChannel != null) ? (ushort)(this.aChannel + 2) : this.aChannel;
                                RaisePropertyChangeAndMarkDirty("BChannel");
                                RaisePropertyChangeAndMarkDirty("CChannel");
                            }
                        }
                    }
                    else
                    {
                        if (aNewValue != null)
                        {
                            this.aChannel = aNewValue;
                            RaisePropertyChangeAndMarkDirty("AChannel");
                            if (this.AssignedSwitchLeg != null && this.AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE)
                            {
                                this.bChannel = (this.aChannel != null) ? (ushort)(this.aChannel + 1) : this.aChannel;
                                this.cChannel = (this.aChannel != null) ? (ushort)(this.aChannel + 2) : this.aChannel;
                                RaisePropertyChangeAndMarkDirty("BChannel");
                                RaisePropertyChangeAndMarkDirty("CChannel");
                            }
                        }
                    }
                    break;
                case "BChannel":
                    oldValue = this.BChannel;
                    // B and C have no derivation of their own; for an RGB load a later write to A
                    // overwrites whatever was set here.
                    ushort? bNewValue = (propertyValue != null) ? Convert.ToUInt16(propertyValue) : (ushort?)null;
                    if (oldValue != null)
                    {
                        if ((ushort)(oldValue) != bNewValue)
                        {
                            this.bChannel = bNewValue;
                            RaisePropertyChangeAndMarkDirty("BChannel");
                        }
                    }
                    else
                    {
                        if (bNewValue != null)
                        {
                            this.bChannel = bNewValue;
                            RaisePropertyChangeAndMarkDirty("BChannel");
                        }
                    }
                    break;
                case "CChannel":
                    oldValue = this.CChannel;
                    ushort? cNewValue = (propertyValue != null) ? Convert.ToUInt16(propertyValue) : (ushort?)null;
                    if (oldValue != null)
                    {
                        if ((ushort)(oldValue) != cNewValue)
                        {
                            this.cChannel = cNewValue;
                            RaisePropertyChangeAndMarkDirty("CChannel");
                        }
                    }
                    else
                    {
                        if (cNewValue != null)
                        {
                            this.cChannel = cNewValue;
                            RaisePropertyChangeAndMarkDirty("CChannel");
                        }
                    }
                    break;
                case "CustomSortOrder":
                    oldValue = this.CustomSortOrder;
                    // Convert.ToInt32 turns a null value into 0, so passing null resets the sort
                    // order rather than failing.
                    int intPropValue = Convert.ToInt32(propertyValue);
                    if (((int)oldValue) != intPropValue)
                    {
                        this.customSortOrder = intPropValue;
                        RaisePropertyChangeAndMarkDirty("CustomSortOrder");
                    }
                    break;
                default:
                    // Properties not handled here go to the base class, whose return value is
                    // passed back as the old value.
                    oldValue = base.SetPropertyInternal(propertyName, propertyValue);
                    break;
            }
            return oldValue;
        }

        /// <summary>
        /// Assigns  SwitchLeg to SwitchLegController
        /// </summary>
        /// <param name="itemToAssign">item to be assigned</param>
        internal override void AssignItemInternal(ProjectDomainObjectBase itemToAssign)
        {
            // No channel handling happens on assignment here; channel numbers are set separately
            // through SetAvailableChannelNumbers.
            base.AssignItemInternal(itemToAssign);
        }

        /// <summary>
        /// Unassign switchleg from SwitchLegController
        /// </summary>
        /// <param name="itemToUnassign">item to be unassigned</param>
        internal override void UnassignItemInternal(ProjectDomainObjectBase itemToUnassign)
        {
            base.UnassignItemInternal(itemToUnassign);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Load all objets from database
        /// </summary>
        /// <param name="reader">database reader</param>
        /// <param name="objectType">object tpe</param>
        public static void LoadAllObjectsFromDB(IBelridorDataReader reader, ObjectType objectType)
        {
            // A null reader is rejected before any read, so the loops below can assume a live
            // reader.
            if (reader == null)
                throw (new BelridorInvalidArgumentException(I18NStringKey.ErrorFramework_InvalidParameter, "reader"));

            // The outer loop walks every result set and the inner loop every row, so rows of the
            // requested type are picked up wherever they appear.
            do
            {
                while (reader.Read())
                {
                    if (reader.GetUInt16("ObjectType").Value == (int)objectType)
                    {
                        // Controllers already in the cache are returned as they are, so loading
                        // the same row twice does not create a second instance.
                        SwitchLegController.CreateNewIfNotInCacheElseReturnCachedVersion(reader);
                    }
                }//While
            } while (reader.NextResult());
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Update the CustomSortOrder property for all the ChannelSwitchLegControllers in the device
        /// </summary>
        internal void UpdateCustomSortOrderOnUnassign()
        {
            // This object's sort order is cleared to 0 before the loop, so the loop never shifts
            // it. With orders 1, 2 and 3, unassigning the one at 2 moves the one at 3 down to 2,
            // or to 0 if it has no assigned leg.
            var unAssignedCustomSortOrder = this.CustomSortOrder;
            this.CustomSortOrder = 0;
            // Each item is cast to ChannelSwitchLegController, so every controller on the parent
            // must be of this type or the cast throws.
            foreach (ChannelSwitchLegController channelSlegCtlr in ((DomainDeviceBase)BelridorParent).GetSwitchLegControllers())
            {
                if (channelSlegCtlr.customSortOrder > unAssignedCustomSortOrder)
                {
                    // The prefix decrement already writes through the setter, and the outer
                    // assignment then writes the same value again, which raises no second event.
                    channelSlegCtlr.CustomSortOrder = (channelSlegCtlr.AssignedSwitchLeg == null) ? 0 : --channelSlegCtlr.CustomSortOrder;
                }
            }
        }

        /// <summary>
        /// Update the CustomerSortOrder for assigned switchleg that is moved to top of assigned switchleg list
        /// </summary>
        internal void UpdateCustomSortOrderOnAssign()
        {
            // Sets the sort order to the parent's current count of assigned switch legs: with
            // three assigned, it becomes 3.
            CustomSortOrder = ((DomainDeviceBase)BelridorParent).GetAssignedSwitchLegs().Count;
        }

        /// <summary>
        /// Set the Channel numbers if the RGB switch leg is assigned else
        /// find the first available channel to be set
        /// </summary>
        internal void SetAvailableChannelNumbers()
        {
            // Index n - 1 is true when channel n is taken by a sibling controller that has an
            // assigned switch leg; channels of unassigned siblings count as free.
            bool[] channelAvailabilityArray = new bool[MaxChannelsCount];

            // SET THE AVAILABILITY ARRAY BY DEFAULT TO FALSE
            for (int i = 0; i < MaxChannelsCount; i++)
                channelAvailabilityArray[i] = false;

            // IF THE PARENT DEVICE IS NULL THEN NO NEED TO CHECK FOR THE AVAILABILITY
            // IN THE PARENT DEVICE
            // GO TO DEFAULT ALLOTMENT OF CHANNEL NUMBERS
            EnclosureDevice parentDevice = this.BelridorParent as EnclosureDevice;
            // If the parent is not an EnclosureDevice, every channel is treated as free and the
            // search starts at channel 1.
            if (parentDevice != null)
            {
                foreach (var targetChildSwitchController in parentDevice.ChildSwitchLegControllers)
                {
                    // Children that are not of this type give null from the as-cast and are then
                    // dereferenced, so the enclosure must hold only this controller type.
                    ChannelSwitchLegController targetController = targetChildSwitchController as ChannelSwitchLegController;
                    if (targetController.AssignedSwitchLeg != null)
                    {
                        if (targetController.AChannel != null)
                        {
                            channelAvailabilityArray[Convert.ToUInt16(targetController.AChannel) - 1] = true;
                        }
                        if (targetController.BChannel != null)
                        {
                            channelAvailabilityArray[Convert.ToUInt16(targetController.BChannel) - 1] = true;
                        }
                        if (targetController.CChannel != null)
                        {
                            channelAvailabilityArray[Convert.ToUInt16(targetController.CChannel) - 1] = true;
                        }
                    }
                }
            }

            //IF A RGB SWITCH LEG IS ASSIGNED THEN FIND THE NEXT AVAILABLE CHANNEL
            for (int j = 0; j < MaxChannelsCount; j++)
            {
                // Requires AssignedSwitchLeg to be set, since its LoadType is read on every pass.
                // One-channel, two-channel and relay loads all get the first free channel, stored
                // in A only.
                if ((AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_ONE_CHANNEL_TYPE) ||
                (AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_TWO_CHANNEL_TYPE) ||
                (AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_RELAY_TYPE))
                {
                    if (channelAvailabilityArray[j] == false)
                    {
                        // Going through the AChannel setter runs pre-validation and raises change
                        // events; for other load types no channel is set, and if none is free A
                        // keeps its value.
                        this.AChannel = Convert.ToUInt16(j + 1);
                        break;
                    }
                }
                else if (AssignedSwitchLeg.LoadType == LoadType.SWITCH_LEG_CONTROLLER_THREE_CHANNEL_RGB_TYPE)
                {
                    //IF A RGB SWITCH LEG IS ASSIGNED THEN FIND THE NEXT AVAILABLE CHANNEL (THAT HAS 3 CONSECUTIVE CHANNELS FREE)
                    if (!(j > 509))
                    {
                        if (channelAvailabilityArray[j] == false)
                        {
                            if (channelAvailabilityArray[j + 1] == false)
                            {
                                if (channelAvailabilityArray[j + 2] == false)
                                {
                                    // Setting A through the setter makes SetPropertyInternal
                                    // derive B and C for the RGB load. With channels 1 to 3 taken,
                                    // the search reaches index 3 and sets A = 4, B = 5, C = 6.
                                    this.AChannel = Convert.ToUInt16(j + 1);
                                    break;
                                }
                                // A taken third slot skips ahead: together with the loop's own
                                // increment, the next start is j + 3.
                                j += 2;
                            }
                            else
                            {
                                // A taken second slot moves the next start to j + 2 after the
                                // loop's increment.
                                j++;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Clones the properties of a ChannelSwitchLegController instance. This overridden method is 
        /// class specific as all the custom string properties of this class should be handled here.
        /// Once done clone associations for inherited class too.
        /// </summary>
        internal override void CloneAssociations()
        {
            // Only objects already copied into the clipboard cache are handled; anything else is
            // left alone.
            if (ClipboardContext.Instance.Cache.ContainsKey(this))
            {
                var clonedObj = (ChannelSwitchLegController)ClipboardContext.Instance.Cache[this];
                clonedObj.CustomSortOrder = this.CustomSortOrder;
                // Base associations are cloned before the channels, so the AssignedSwitchLeg check
                // below sees the clone's associations as they stand after the base step.
                base.CloneAssociations();
                // Channel property of ChannelSwitchLegController will have indication on its own
                // Hence clone based on Assigned switchleg
                if (clonedObj.AssignedSwitchLeg != null)
                {
                    // Copying A first lets the RGB path derive B and C; B and C are then
                    // overwritten with the source values, so the clone ends with exactly the
                    // source's three channels.
                    clonedObj.AChannel = this.AChannel;
                    clonedObj.BChannel = this.BChannel;
                    clonedObj.CChannel = this.CChannel;
                }
            }
        }
        #endregion
    }
}
