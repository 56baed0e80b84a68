/*
 * Backs a popup grid that edits power factor and boost percentage per load type. Its rows are
 * filtered from the project's load type values on every read of LoadTypeValuesModelViewCollection.
 * Edits arrive as grid cell commands that parse a number and write it to the named column.
 * Unloading the window publishes a LoadBoostPercentageUpdated message in the Design context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class LoadBoostPercentageViewModel : ViewModelBase
    {
        /// <summary>
        /// Only the cell edit command is typed to DataGridCellArgs; the others accept any object.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            RestoreDefaultValuesCommand = new DelegateCommand<object>(RestoreDefaultValues);
            CloseLoadBoostPercentWindowCommand = new DelegateCommand<object>(CloseLoadBoostPercentWindow);
            LoadBoostPercentWindowUnloadedCommand = new DelegateCommand<object>(LoadBoostPercentWindowUnloaded);
            ModifyLoadBoostPercentageCommand = new DelegateCommand<DataGridCellArgs>(ModifyLoadBoostPercentage);
        }
        /// <summary>
        /// Obtains Project Instance
        /// </summary>
        public ProjectModelView ProjectModelView
        {
            get
            {
                // Reads the shared project instance on every access.
                return Belridor.Gulliver.ModelViews.ProjectModelView.GetInstance;
            }
        }

        /// <summary>
        /// Builds a new list on every read, using the country of the selected state's parent and
        /// the workstation preference for hiding disabled devices; nothing is cached.
        /// </summary>
        public IList<LoadTypeValuesModelView> LoadTypeValuesModelViewCollection
        {
            get
            {
                LocationCountryModelView locationCountryModelView = (LocationCountryModelView)ProjectModelView.SelectedState.ParentModelView;
                bool hideDisabledDevices = Convert.ToBoolean(Belridor.Gulliver.CoreInfrastructure.Singleton<Belridor.Gulliver.DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue(Belridor.Gulliver.Infrastructure.Utilities.PreferenceInfoType.HideDisabledDevices, Belridor.Gulliver.InfoObjects.ReferenceInfo.PreferenceTypes.Workstation));
                IEnumerable<LoadType> loadTypeValues = Belridor.Gulliver.InfoObjects.ReferenceInfo.ProductInfo.Instance.GetLoadTypesForCurrentLocation(locationCountryModelView.CountryInfo);
                IList<LoadTypeValuesModelView> loadTypeValuesModelViewCollection = new List<LoadTypeValuesModelView>();
                foreach (LoadTypeValuesModelView loadtypevaluemodelview in ProjectModelView.LoadTypeValuesModelViewCollection)
                {
                    if ((loadTypeValues.Contains(loadtypevaluemodelview.LoadType) || ProjectModelView.IsDemoProject) | hideDisabledDevices && LoadTypeExtensionMethods.IsValidWithCurrentChannel(loadtypevaluemodelview.LoadType))
                    {
                        // Irrigation channel switching is always left out, whatever the filter
                        // above decides.
                        if (loadtypevaluemodelview.LoadType != LoadType.IrrigationChannelSwitching)
                        {
                            loadTypeValuesModelViewCollection.Add(loadtypevaluemodelview);
                        }
                    }
                }
                return loadTypeValuesModelViewCollection;
            }
        }

        public ICommand RestoreDefaultValuesCommand { get; private set; }
        /// <summary>
        /// Gets called on click on "Restore Default Value" Button
        /// </summary>
        private void RestoreDefaultValues(object parameter)
        {
            // Only a Yes answer restores the defaults; a PreValidationException raised by the
            // restore is shown as an error.
            if (MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.RestoreDefaultValuesWarning), CustomDialogIcons.Question) != CustomDialogResults.Yes)
            {
                return;
            }
            try
            {
                ProjectModelView.RestoreDefaultLoadTypeValues();
            }
            catch (PreValidationException exception)
            {
                MessageDialogService.ShowError(exception.Message);
            }

        }
        public ICommand CloseLoadBoostPercentWindowCommand { get; private set; }
        /// <summary>
        /// Close Currently Open Window
        /// </summary>
        private void CloseLoadBoostPercentWindow(object parameter)
        {
            ClosePopupView("LoadBoostPercentageWindow");
        }

        public ICommand LoadBoostPercentWindowUnloadedCommand
        {
            get;
            private set;
        }
        /// <summary>
        /// On Unloaded Load Boost Percent Window
        /// </summary>
        private void LoadBoostPercentWindowUnloaded(object parameter)
        {
            // Published on every unload, whether or not any value changed.
            UICommunicationEventArgs uic = new UICommunicationEventArgs(UIContext.Design, (UICommunicationType)QuantumResiUICommunicationType.LoadBoostPercentageUpdated);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uic);
        }
        public ICommand ModifyLoadBoostPercentageCommand
        {

            get;
            private set;
        }
        /// <summary>
        /// The text is parsed as a double, using the current culture, before the row is examined,
        /// so non-numeric text only shows the format error. The same number goes to PowerFactor or
        /// BoostPercentage according to the column, and other columns are ignored. For example,
        /// "0.9" in the PowerFactor column sets 0.9.
        /// </summary>
        private void ModifyLoadBoostPercentage(DataGridCellArgs parameter)
        {
            LoadTypeValuesModelView loadValues = parameter.DataContext as LoadTypeValuesModelView;
            double newPowerFactor = 0;
            string columnIdentifier = parameter.ColumnIdentifier;
            if (!double.TryParse(parameter.NewValue.ToString(), out newPowerFactor))
            {
                MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.PowerDisplayFormat));
                return;
            }
            if (loadValues != null)
            {
                try
                {
                    switch (columnIdentifier)
                    {
                        case "PowerFactor":
                            {
                                loadValues.PowerFactor = newPowerFactor;
                            }
                            break;

                        case "BoostPercentage":
                            {
                                loadValues.BoostPercentage = newPowerFactor;
                            }
                            break;
                    }
                }
                catch (PreValidationException exception)
                {
                    // Rejections from the setters are reported to the user rather than rethrown.
                    MessageDialogService.ShowError(exception.Message);
                }
                catch (FormatException)
                {
                    MessageDialogService.ShowError(languageManager.GetString(I18NStringKey.PowerDisplayFormat));
                }
            }

        }
    }
}
