/*
 * Wraps a set of integration commands together with the settings they share. The RS232 terminator
 * is stored on the domain object in hex, and an ASCII rendering is cached in
 * rs232TerminatorInASCII. FormatEntered decides which of the two forms the terminator property
 * shows and how input is read, and the cache is recomputed on initialisation, on every write and
 * whenever the domain object reports a new terminator. Command and third-party device view
 * collections are built lazily from the domain's observable lists, new commands are created on the
 * domain object and then wrapped, and child command views call back into the set to refresh
 * ProgrammableIntegrationCommands.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using DomainObjects;
    using Engraving;
    using Infrastructure.Utilities;
    /// <summary>
    /// This class represents an Integration Comamnd Component
    /// </summary>
    public class IntegrationCommandSetModelView : DomainObjectModelViewBase, IParentModelViewType<ProcessorSystemModelView, ProcessorSystem>, IParentModelViewType<DomainModelView, Domain>
    {
        // Child collection members
        /// <summary>
        /// Integration Command Model View collection.
        /// </summary>
        private IntegrationCommandModelViewCollection integrationCommandModelViewCollection;

        /// <summary>
        /// RSTerminatorString after converting to ASCII
        /// </summary>
        private string rs232TerminatorInASCII;

        #region Associated Third Party Device Property
        /// <summary>
        /// The third party device collection that are associated with this
        /// IntegrationCommandSet
        /// </summary>
        private ThirdPartyDeviceModelViewCollection associatedThirdPartyDevices;
        #endregion

        /// <summary>
        /// Initializes internal members to this integrationCommandModelView
        /// </summary>
        /// <param name="domainObject">Wrapped domainObject</param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);
            // The ASCII cache starts from the stored hex terminator, so it is valid before any
            // terminator is set through this view.
            rs232TerminatorInASCII = IntegrationCommandRS232TerminatorCalculator.GetRS232TerminatorASCIIValueMapping(IntegrationCommandSet.RS232TerminatorString);
        }
        #region Public Properties
        /// <summary>
        /// Gets the IntegrationCommandSet wrapped by this ModelView
        /// </summary>
        public IntegrationCommandSet IntegrationCommandSet => (IntegrationCommandSet)DomainObject;

        /// <summary>
        /// Gets the Integration Command Model View collection.
        /// </summary>
        public IntegrationCommandModelViewCollection IntegrationCommandModelViewCollection
        {
            get
            {
                if (integrationCommandModelViewCollection is null)
                {
                    // Built once over the domain's observable command list with this set as
                    // parent; later reads reuse it.
                    integrationCommandModelViewCollection = new IntegrationCommandModelViewCollection(IntegrationCommandSet.ObservableIntegrationCommands, this);
                }

                return integrationCommandModelViewCollection;
            }
        }

        /// <summary>
        /// Gets List of the integration commands that are programmable.
        /// </summary>
        public ReadOnlyCollection<IntegrationCommandModelView> ProgrammableIntegrationCommands
        {
            get
            {
                // Filters into a fresh read-only list on each read, so callers see changes only
                // when they read it again. Child commands raise this property's name on the set
                // after direction changes and deletions.
                return IntegrationCommandModelViewCollection.Where(integrationCommand => integrationCommand.IsProgrammable).ToList().AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the associated thirt party device's model views
        /// </summary>
        public ThirdPartyDeviceModelViewCollection AssociatedThirdPartyDevices
        {
            get
            {
                if (associatedThirdPartyDevices is null)
                {
                    // Built once over the domain's observable list of assigned third-party
                    // devices. Command views walk it when a direction change removes preset
                    // assignments.
                    associatedThirdPartyDevices = new ThirdPartyDeviceModelViewCollection(IntegrationCommandSet.ObservableAssignThirdPartyDevices, this);
                }
                return associatedThirdPartyDevices;
            }
        }

        /// <summary>
        /// Gets or sets the integration command set's format
        /// </summary>
        public CommandFormatType FormatEntered
        {
            get
            {
                return IntegrationCommandSet.FormatEntered;
            }
            set
            {
                IntegrationCommandSet.FormatEntered = value;
                // Changing the format switches the terminator between its hex and ASCII form, so
                // bindings re-read it.
                RaisePropertyChangedEvent(nameof(RS232TerminatorString));
            }
        }

        /// <summary>
        /// Gets or sets The string that should be appended to the RS232 String.
        /// </summary>
        public string RS232TerminatorString
        {
            get
            {
                // Hex mode shows the stored string; text mode shows the cached ASCII rendering.
                return FormatEntered == CommandFormatType.Hex ?
                    IntegrationCommandSet.RS232TerminatorString : rs232TerminatorInASCII;

            }
            set
            {
                // Null or empty clears both the stored hex and the cache, which also makes
                // UseRS232Terminator false.
                if (string.IsNullOrEmpty(value))
                {
                    rs232TerminatorInASCII = string.Empty;
                    IntegrationCommandSet.RS232TerminatorString = string.Empty;
                }
                else
                {
                    SetRS232TerminatorString(value);
                }
            }
        }

        /// <summary>
        /// Sets The string that should be appended to the RS232 String.
        /// </summary>
        private void SetRS232TerminatorString(string value)
        {
            if (FormatEntered == CommandFormatType.Hex)
            {
                // In Hex mode the entry is stored as typed, and the ASCII cache is derived from
                // it.
                IntegrationCommandSet.RS232TerminatorString = value;
                rs232TerminatorInASCII = IntegrationCommandRS232TerminatorCalculator.GetRS232TerminatorASCIIValueMapping(IntegrationCommandSet.RS232TerminatorString);
            }

            else
            {
                // In text mode the entry is first mapped to hex, and the cache is then derived
                // from that hex instead of being kept as typed. What is shown afterwards is
                // therefore the rendering of what was stored.
                var hexValue = IntegrationCommandRS232TerminatorCalculator.GetRS232TerminatorHexValueMapping(value);
                rs232TerminatorInASCII = IntegrationCommandRS232TerminatorCalculator.GetRS232TerminatorASCIIValueMapping(hexValue);
                IntegrationCommandSet.RS232TerminatorString = hexValue;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether integration command uses RS232 terminator
        /// </summary>
        public bool UseRS232Terminator
        {
            get
            {
                // True exactly when the terminator, in its current display form, is non-empty.
                if (string.IsNullOrEmpty(RS232TerminatorString))
                {
                    return false;
                }
                return true;
            }
            set
            {
                // The default terminator is written in hex, with a space between the two byte
                // values.
                const string DefaultTerminatorString = "0A 0D";
                // Turning the terminator on always replaces any existing terminator with the
                // default. In text mode the default is first converted to ASCII, so
                // SetRS232TerminatorString reads it as text like any user entry and maps it back
                // to hex.
                if (value)
                {
                    if (FormatEntered == CommandFormatType.Hex)
                    {
                        SetRS232TerminatorString(DefaultTerminatorString);
                    }
                    else
                    {
                        SetRS232TerminatorString(HexAndASCIIStringConversionUtilities.GetASCIIFromHex(DefaultTerminatorString, true));
                    }
                }
                else
                {
                    // Turning it off goes through the property setter, whose empty branch clears
                    // both the stored value and the cache.
                    RS232TerminatorString = string.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this IntegrationCommandSet is editable
        /// </summary>
        public bool IsEditable => IntegrationCommandSet.IsEditable;

        #endregion

        #region Public Methods

        /// <summary>
        /// Add new integration command to this IntegrationCommandSet
        /// </summary>
        /// <returns>Newly added IntegrationCommandModelView</returns>
        public IntegrationCommandModelView AddNewIntegrationCommand()
        {
            // The domain object creates the command, and the collection then returns the model
            // view for it. The two overloads below follow the same path with a given name or a
            // base name.
            return IntegrationCommandModelViewCollection.GetModelView(IntegrationCommandSet.AddNewIntegrationCommand());
        }

        /// <summary>
        /// Add new integration command to this IntegrationCommandSet
        /// </summary>
        /// <param name="name">Name of the integration command</param>
        /// <returns>Newly added IntegrationCommandModelView</returns>
        public IntegrationCommandModelView AddNewIntegrationCommand(string name)
        {
            return IntegrationCommandModelViewCollection.GetModelView(IntegrationCommandSet.AddNewIntegrationCommand(name));
        }

        /// <summary>
        /// Add new integration command to this IntegrationCommandSet with next availabel name
        /// </summary>
        /// <param name="baseName">Base name to generate next available name from.</param>
        /// <returns>Newly added IntegrationCommandModelView</returns>
        public IntegrationCommandModelView AddNewIntegrationCommandWithNextAvailableName(string baseName)
        {
            return IntegrationCommandModelViewCollection.GetModelView(IntegrationCommandSet.AddNewIntegrationCommandWithNextAvailableName(baseName));
        }

        /// <summary>
        /// Returns true if the isProgrammed property of IntegrationCommandSet.
        /// </summary>
        /// <returns> IntegrationCommandSet is assigned or not</returns>
        public bool IsProgrammed() => IntegrationCommandSet.IsProgrammed();

        /// <summary>
        /// Assign Third Party Device
        /// </summary>
        /// <param name="thirdPartyDeviceModelView">Third party device model view</param>
        public void AssignThirdPartyDevice(ThirdPartyDeviceModelView thirdPartyDeviceModelView)
        {
            // Assignment and unassignment are carried out on the domain object with the device
            // behind the given view.
            IntegrationCommandSet.AssignThirdPartyDevice(thirdPartyDeviceModelView.ThirdPartyDevice);
        }

        /// <summary>
        /// Unassign Third Party Device
        /// </summary>
        /// <param name="thirdPartyDeviceModelView">Third party device model view</param>
        public void UnassignThirdPartyDevice(ThirdPartyDeviceModelView thirdPartyDeviceModelView)
        {
            IntegrationCommandSet.UnassignThirdPartyDevice(thirdPartyDeviceModelView.ThirdPartyDevice);
        }
        #endregion
        #region FunctionOverRides
        /// <summary>
        /// This method is to listen to the RS232 Terminator String Property
        /// Changed Event . Raise the Use RS232 Terminator Property changed event
        /// to ensure that it is true when rs232 terminator string has hex characters
        /// after the termination characters present while we users opens configure external
        /// option frame.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">The event argument</param>
        protected override void DomainObject_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Base handling runs first. A terminator change from any source then recomputes the
            // ASCII cache and raises UseRS232Terminator, so its binding is re-read whenever the
            // stored terminator becomes empty or non-empty.
            base.DomainObject_PropertyChanged(sender, e);
            if (e.PropertyName == nameof(IntegrationCommandSet.RS232TerminatorString))
            {
                rs232TerminatorInASCII = IntegrationCommandRS232TerminatorCalculator.GetRS232TerminatorASCIIValueMapping(IntegrationCommandSet.RS232TerminatorString);
                RaisePropertyChangedEvent(nameof(UseRS232Terminator));
            }
        }
        #endregion
    }
}
