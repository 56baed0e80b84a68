/*
 * Holds the load category chosen in the loads view and reports each change by publishing an
 * ObjectSelectedEvent that carries the category. Selection arrives through
 * SelectLoadCategoryCommand and passes through the SelectedLoadCategory setter. Two static
 * properties adapt the view to the product line: RadioRa3 products hide the HVAC tab and label the
 * lights tab with the control-stations string instead of lighting loads.
 */
using System.Windows.Input;

using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// View Model for the Loads view.
    /// </summary>
    public class LoadsViewModel : ViewModelBase
    {
        /// <summary>
        /// Property representing the selected load category.
        /// </summary>
        private LoadCategory selectedLoadCategory;

        #region Properties
        /// <summary>
        /// Updates and returns the selected load category in the loads view.
        /// </summary>
        public LoadCategory SelectedLoadCategory
        {
            get { return selectedLoadCategory; }
            set
            {
                // Assigning the category that is already selected does nothing, so selecting the
                // same tab again publishes no duplicate event.
                if (selectedLoadCategory != value)
                {
                    selectedLoadCategory = value;
                    RaisePropertyChangedEvent("SelectedLoadCategory");
                    // Published after the field and the property notice are updated, so listeners
                    // that read SelectedLoadCategory see the new value.
                    RaiseLoadCategoryChangedEvent();
                }
            }
        }

        /// <summary>
        /// Static and without change notification; it is read from the global configuration
        /// whenever a binding asks for it.
        /// </summary>
        public static bool IsHVACTabVisible
        {
            get { return !(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product()); }
        }

        public static string LightsLoadsTab
        {
            get
            {
                // The label is looked up through the I18N reader on every read, and nothing is
                // cached.
                if(GulliverConfiguration.Instance.ProductType.IsRadioRa3Product())
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ControlStations);
                }
                else
                {
                    return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LightingLoads);
                }
            }
        }

        #endregion

        #region ConfigureCommands
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // The command property stays null until this override runs.
            SelectLoadCategoryCommand = new DelegateCommand<object>(this.SelectLoadCategory);
        }

        #endregion

        #region Public Commands

        public ICommand SelectLoadCategoryCommand { get; private set; }
        #endregion

        #region Private Methods
        /// <summary>
        /// Performs operation to be done, when a load category is selected.
        /// </summary>
        /// <param name="parameter">Load category parameter.</param>
        private void SelectLoadCategory(object parameter)
        {
            // A null or differently typed parameter is ignored and leaves the selection unchanged.
            if (parameter is LoadCategory)
            {
                this.SelectedLoadCategory = (LoadCategory)parameter;
            }
        }

        private void RaiseLoadCategoryChangedEvent()
        {
            // Carries this view model's UIContext. LoadsDetailsViewModel filters
            // ObjectSelectedEvent to AreaModelView data, so it does not react to these category
            // events.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, SelectedLoadCategory));
        }
        #endregion

    }
}
