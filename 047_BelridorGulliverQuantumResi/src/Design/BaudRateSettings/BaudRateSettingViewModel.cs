/*
 * Lets the user choose one baud rate for the non-processor links of every device in an enclosure.
 * The view model is seeded when an ObjectSelectedEvent arrives in the BaudRateSettings context:
 * the handler keeps the enclosure's device collection and pre-selects a rate already set on a
 * link. DoneCommand then writes the selected rate back to those links and closes the popup. The
 * event must arrive before Done is used, because the save loop reads the stored device collection.
 */
namespace Belridor.Gulliver.QuantumResi.Design.BaudRateSettings
{
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;

    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.InfoObjects.ModelInfo;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>
    /// ViewModel for selecting the baud rate to be used for the QS interfaces that are in the enclosure.
    /// </summary>
    public class BaudRateSettingViewModel : ViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Represents the currently selected QS interface baud rate.
        /// </summary>     
        private QSInterfaceBaudRate selectedInterfaceBaudRate = QSInterfaceBaudRate.UnSpecified;
        /// <summary>
        /// Set only by OnBaudRateSettingsSelected; SaveAndCloseBaudRateSettingView iterates it, so
        /// it must be filled before DoneCommand runs.
        /// </summary>
        private DeviceModelViewCollection enclosureDeviceModelViews;

        private ObservableCollection<QSInterfaceBaudRate> baudRates = new ObservableCollection<QSInterfaceBaudRate>();

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Gets the list of selectable QS interface baud rates.
        /// </summary>
        public ObservableCollection<QSInterfaceBaudRate> QSInterfaceBaudRates
        {
            get
            {
                // The list is filled once, on the first read, and reused after that. UnSpecified
                // is left out so it can never be picked; an enum holding UnSpecified and two rates
                // yields a list of those two rates.
                if (!baudRates.Any())
                {
                    foreach (QSInterfaceBaudRate baudRate in System.Enum.GetValues(typeof(QSInterfaceBaudRate)))
                    {
                        if (baudRate != QSInterfaceBaudRate.UnSpecified)
                        {
                            baudRates.Add(baudRate);
                        }
                    }
                }

                return baudRates;
            }
        }

        /// <summary>
        /// Gets or sets the selected QS interface baud rate.
        /// </summary>
        /// <value>
        /// The <see cref="QSInterfaceBaudRate" />.
        /// </value>
        public QSInterfaceBaudRate SelectedInterfaceBaudRate
        {
            get
            {
                return selectedInterfaceBaudRate;
            }

            set
            {
                // PropertyChanged is raised only when the value really changes, so setting the
                // same rate again notifies no one.
                if (value != this.selectedInterfaceBaudRate)
                {
                    this.selectedInterfaceBaudRate = value;
                    this.RaisePropertyChangedEvent(nameof(this.SelectedInterfaceBaudRate));
                }
            }
        }

        /// <summary>
        /// Gets the DoneCommand.
        /// </summary>
        public ICommand DoneCommand { get; private set; }

        #endregion Public Properties

        /// <summary>
        /// Configure the view model commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.DoneCommand = new DelegateCommand<object>(this.SaveAndCloseBaudRateSettingView);
        }

        /// <summary>
        /// Override to subscribe to event aggregator specific events.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // The filter passes only events whose UIContext is BaudRateSettings, so object
            // selections from other screens never reach the handler.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnBaudRateSettingsSelected, (args) => args.UIContext == QuantumResiUIContext.BaudRateSettings);
        }

        #region Private Methods

        /// <summary>
        /// Handler method to close the view
        /// </summary>.
        /// <param name="parameter">parameter</param>
        private void SaveAndCloseBaudRateSettingView(object parameter)
        {
            // Every device is cast to EnclosureDeviceModelView, and processor link types are
            // skipped, so their stored rate is never changed by this dialog.
            foreach (var device in this.enclosureDeviceModelViews)
            {
                foreach (var qsLink in ((EnclosureDeviceModelView)device).LinkNodes)
                {
                    if (!qsLink.LinkType.IsProcessorQSLinkType())
                    {
                        qsLink.QSInterfaceBaudRate = this.SelectedInterfaceBaudRate;
                    }
                }
            }

            ClosePopupView("BaudRateSettingView");
        }

        /// <summary>
        /// Handler method to Initialize the view with the existing preferences.
        /// </summary>
        /// <param name="args">Arguments containing the filter parameters.</param>
        private void OnBaudRateSettingsSelected(UIEventArgs args)
        {
            this.enclosureDeviceModelViews = ((EnclosureModelView)((UIEventArgs<object>)args).Data).DeviceModelViewCollection;
            // Finds the first device that has a non-processor link with a rate already set. If no
            // device qualifies, the selection keeps its current value: UnSpecified on first use,
            // or the rate from an earlier opening, because the field is not reset.
            EnclosureDeviceModelView enclosureDeviceModelView = (EnclosureDeviceModelView)this.enclosureDeviceModelViews.FirstOrDefault(d => ((EnclosureDeviceModelView)d).LinkNodes.Any(ln => !LinkTypeExtensionMethods.IsProcessorQSLinkType(ln.LinkType) && ln.QSInterfaceBaudRate != QSInterfaceBaudRate.UnSpecified));

            if (enclosureDeviceModelView != null)
            {
                // The rate is read from the first non-processor link with a rate set on the device that was found.
                this.SelectedInterfaceBaudRate = enclosureDeviceModelView.LinkNodes.FirstOrDefault(ln => !LinkTypeExtensionMethods.IsProcessorQSLinkType(ln.LinkType) && ln.QSInterfaceBaudRate != QSInterfaceBaudRate.UnSpecified).QSInterfaceBaudRate;
                this.RaisePropertyChangedEvent(nameof(this.SelectedInterfaceBaudRate));
            }
        }

        #endregion Private Methods
    }
}
