/*
 * Wraps one integration command of a command set. The command string is always stored in hex, and
 * UserFormattedString shows and accepts it as hex or as ASCII text depending on the parent set's
 * FormatEntered; this view re-raises that property whenever the parent's format changes. Changing
 * CommandDirection deletes whatever the new direction cannot use (arguments or preset
 * assignments), resets the command type and tells the parent to refresh its list of programmable
 * commands. Deleting the command also notifies the parent and updates its door state for CELS
 * commands.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.ComponentModel;
    using System.Linq;
    using DomainObjects;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.Utilities;

    /// <summary>
    /// This class represents an Integration Comamnd Component
    /// </summary>
    public class IntegrationCommandModelView : DomainObjectModelViewBase, IParentModelViewType<IntegrationCommandSetModelView, DomainObjects.IntegrationCommandSet>
    {
        // Child collection members

        /// <summary>
        /// Integration Command Argument Model View collection.
        /// </summary>
        private IntegrationCommandArgumentModelViewCollection integrationCommandArgumentModelViewCollection;

        /// <summary>
        /// Initializes internal members to this DomainObjectModelView
        /// </summary>
        /// <param name="domainObject">Wrapped domainObject</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The parent subscription below needs ParentModelView, so it comes after base
            // initialisation. It lets UserFormattedString follow changes to the set's
            // FormatEntered.
            base.InitializeMyself(domainObject);

            ParentModelView.PropertyChanged += ParentModelView_PropertyChanged;
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the user formatted ASCII string
        /// </summary>
        public string UserFormattedString
        {
            get
            {
                // In Hex mode the stored string is returned as it is; otherwise it is converted to
                // ASCII for display.
                return ((IntegrationCommandSetModelView)ParentModelView).FormatEntered == CommandFormatType.Hex ?
                    IntegrationCommand.UserFormattedString : HexAndASCIIStringConversionUtilities.GetASCIIFromHex(IntegrationCommand.UserFormattedString, false);
            }
            set
            {
                if (((IntegrationCommandSetModelView)ParentModelView).FormatEntered == CommandFormatType.Hex)
                {
                    // In Hex mode a null entry is ignored and the stored string kept. In text mode
                    // the entry is converted to hex before it is stored.
                    if (value != null)
                    {
                        IntegrationCommand.UserFormattedString = value;
                    }
                }
                else
                {
                    IntegrationCommand.UserFormattedString = HexAndASCIIStringConversionUtilities.GetHexFromASCII(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the command direction of Integration command
        /// </summary>
        public Direction CommandDirection
        {
            get
            {
                return IntegrationCommand.CommandDirection;
            }
            set
            {
                // The old direction is read before the write so that the cleanup can compare the
                // old and new directions.
                Direction oldDirection = IntegrationCommand.CommandDirection;
                IntegrationCommand.CommandDirection = value;
                DeleteIntegrationArgument(oldDirection, IntegrationCommand.CommandDirection);
            }
        }

        /// <summary>
        /// Gets the Integration Command Argument Model View collection
        /// </summary>
        public IntegrationCommandArgumentModelViewCollection IntegrationCommandArgumentModelViewCollection
        {
            get
            {
                if (integrationCommandArgumentModelViewCollection is null)
                {
                    // Created on first read over the domain's observable argument list, with this
                    // view as parent; later reads reuse it.
                    integrationCommandArgumentModelViewCollection = new IntegrationCommandArgumentModelViewCollection(IntegrationCommand.ObservableIntegrationCommandArguments, this);
                }

                return integrationCommandArgumentModelViewCollection;
            }
        }

        /// <summary>
        /// Get a boolean indicating if the IntegrationCommand is programmable
        /// </summary>
        public bool IsProgrammable => IntegrationCommand.IsProgrammable;

        /// <summary>
        /// Gets a value indicating whether [integration command is supported].
        /// </summary>
        /// <value><c>True</c> if supported; otherwise, <c>false</c>.</value>
        public bool IsSupportedCELSCommand => IntegrationCommand.IsSupportedCELSCommand();

        /// <summary>
        /// Gets a boolean indicating if the IntegrationCommand is Assignable
        /// </summary>
        public bool IsAssignable => CommandDirection == Direction.BOTH || CommandDirection == Direction.OUT;

        #endregion

        #region Internal Properties
        /// <summary>
        /// Gets the Integration Command DO wrapped by the MV
        /// </summary>
        internal DomainObjects.IntegrationCommand IntegrationCommand => (DomainObjects.IntegrationCommand)DomainObject;
        #endregion

        /// <summary>
        /// Handles the PropertyChanged event on the parent IntegrationCommandSetModelView
        /// </summary>
        /// <param name="sender">Event Source</param>
        /// <param name="e">Event Args</param>
        private void ParentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only FormatEntered matters here. The stored hex does not change, but its displayed
            // form does, so bindings are told to re-read UserFormattedString.
            if (e.PropertyName == nameof(IntegrationCommandSetModelView.FormatEntered))
            {
                RaisePropertyChangedEvent(nameof(UserFormattedString));
            }
        }

        /// <summary>
        /// Handles the CommandDirection property change event.. 
        /// </summary>
        /// <param name="oldDirection">Old direction</param>
        /// <param name="newDirection">New direction</param>
        private void DeleteIntegrationArgument(Direction oldDirection, Direction newDirection)
        {
            // Cleanup runs only on a real change. For example, IN or BOTH to OUT
            // deletes every argument, and OUT or BOTH to IN deletes the preset
            // assignments whose Level equals this command's Id on the set's associated devices.
            // OUT to BOTH and IN to BOTH delete nothing.
            if (oldDirection != newDirection)
            {
                // If Old direction is Receive || ReceiveSend
                if (oldDirection == Direction.IN || oldDirection == Direction.BOTH)
                {
                    // and new direction is Send
                    if (newDirection == Direction.OUT)
                    {
                        // Deleted all Integration Command Arguments if any
                        int integrationCommandArgumentCount = this.IntegrationCommandArgumentModelViewCollection.Count;
                        // The count is read once and the first item is deleted on each pass. This
                        // relies on each Delete removing that argument from the collection, so the
                        // next argument moves to index 0.
                        for (int i = 0; i < integrationCommandArgumentCount; i++)
                        {
                            this.IntegrationCommandArgumentModelViewCollection[0].Delete();
                        }
                    }
                }
                // If Old direction is Send || ReceiveSend
                if (oldDirection == Direction.OUT || oldDirection == Direction.BOTH)
                {
                    // and new direction is Receive
                    if (newDirection == Direction.IN)
                    {
                        // Deleted all Preset Assignments associated with this integration command
                        foreach (ThirdPartyDeviceModelView thirdPartyDeviceModelView in ((IntegrationCommandSetModelView)ParentModelView).AssociatedThirdPartyDevices)
                        {
                            // ToList takes a snapshot before any deletes, so the assignment
                            // sequence is not enumerated while it changes.
                            foreach (PresetAssignmentModelView presetAssignmentModelView in thirdPartyDeviceModelView.AssociatedPresetAssignments.Where(presetAssignment => presetAssignment.Level == Id).ToList())
                            {
                                presetAssignmentModelView.Delete();
                            }
                        }
                    }
                }

                // The command type follows the new direction: OUT makes it User, and IN or
                // BOTH make it Operational.
                if (newDirection == Direction.OUT)
                {
                    IntegrationCommand.CommandType = IntegrationCommandType.User;
                }
                else
                {
                    IntegrationCommand.CommandType = IntegrationCommandType.Operational;
                }
            }

            // Raised even when the direction did not change, so the parent's programmable list is
            // re-read after every set.
            ParentModelView.OnPropertyChanged(nameof(IntegrationCommandSetModelView.ProgrammableIntegrationCommands));
        }

        /// <summary>
        /// Gets a value indicating whether IntegrationCommand is programmed(Assigned) or not
        /// Returns true if the isProgrammed property of IntegrationCommand.
        /// </summary>
        /// <returns>True if the Integration command is assigned, false otherwise</returns>
        public bool IsProgrammed() => IntegrationCommand.IsProgrammed();

        /// <summary>
        /// Deletes the Domain Object wrapped by this model view
        /// </summary>
        public override void Delete()
        {
            // The parent is captured before base.Delete, so the set that held this command is
            // notified and has its CELS door state updated afterwards.
            var parentModelView = (IntegrationCommandSetModelView)ParentModelView;
            base.Delete();
            parentModelView.PropertyChanged -= ParentModelView_PropertyChanged;
            parentModelView.OnPropertyChanged(nameof(IntegrationCommandSetModelView.ProgrammableIntegrationCommands));
            parentModelView.IntegrationCommandSet.UpdateDoorForCelsCommands();
        }

        /// <summary>
        /// Get IntegrationCommandArgumentModelView for this IntegrationCommandModelView for a perticular thirdPartyDeviceModelView
        /// </summary>
        /// <param name="thirdPartyDeviceModelView">Third party device</param>
        /// <returns>IntegrationCommandArgumentModelView object</returns>
        public IntegrationCommandArgumentModelView GetArgumentForThisDevice(ThirdPartyDeviceModelView thirdPartyDeviceModelView)
        {
            var integrationCommandArgument = IntegrationCommand.GetCommandArgumentForThisDevice(thirdPartyDeviceModelView.ThirdPartyDevice);
            // Null when the command has no argument for that device; otherwise the argument's
            // model view from the cache.
            return integrationCommandArgument is not null ? ModelViewCache.GetModelView<IntegrationCommandArgumentModelView>(integrationCommandArgument) : null;
        }
    }
}
