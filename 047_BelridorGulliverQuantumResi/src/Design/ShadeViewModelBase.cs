/*
 * Base view model for shade screens. It exposes whether the configured product type supports shade
 * templates and drawing mode. It builds a shade-template drop-down list framed by two localized
 * entries, and it supplies width and height headers that follow the unit setting.
 * ConfigureCommands wires the template editor command and subscribes to the first processor
 * system's processor collection. Each change to that collection re-evaluates whether the
 * controlling-processor column should show; on schedule and controllable-output screens it also
 * asks every shade group in the selected area to refresh its controlling processor.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using Autofac;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public abstract class ShadeViewModelBase : WhereProgrammedAwareViewModelBase
    {
        #region Private Fields

        /// <summary>
        /// Null until the first processor collection change. While it is null, the getter
        /// recomputes visibility on every read; once it is set, the stored value is returned until
        /// the next change stores a new one.
        /// </summary>
        private bool? isAssignedProcessorVisible;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Edit shade templates command.
        /// </summary>
        public ICommand EditShadeTemplatesCommand { get; private set; }

        /// <summary>
        /// Gets a value indicating whether shade templates are supported in the current project ProductType.
        /// </summary>
        /// <value>If true, Custom Shades are supported.</value>
        public bool IsShadeTemplatesSupported
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsShadeTemplateSupported();
            }
        }

        /// <summary>
        /// Gets a value indicating whether shade Drawing mode is supported in the current project ProductType.
        /// </summary>
        /// <value>If true, Custom Shades are supported.</value>
        public bool IsShadeDrawingModeSupported
        {
            get
            {
                return GulliverConfiguration.Instance.ProductType.IsShadeDrawingModeSupported();
            }
        }

        /// <summary>
        /// A new collection is built on every read: the localized "none" entry first, then the
        /// project's user shade fixtures in ascending SortOrder, then the localized edit-templates
        /// entry last.
        /// </summary>
        public CompositeCollection UserDefinedShadeFixtures
        {
            get
            {
                var retVal = new CompositeCollection();
                retVal.Add(VisualIdManager.GetManager().GetString(I18NStringKey.UserDefinedShadesNone));
                foreach (var fixture in ProjectModelView.GetInstance.UserDefinedShadeFixturesModelViewCollection.OrderBy(item => item.SortOrder))
                {
                    retVal.Add(fixture);
                }
                retVal.Add(VisualIdManager.GetManager().GetString(I18NStringKey.EditTemplates));

                return retVal;
            }
        }

        public bool IsAssignedProcessorVisible 
        { 
            get
            {
                if(isAssignedProcessorVisible == null)
                {
                    return CanShowAssignedProcessor();
                }
                else
                {
                    return isAssignedProcessorVisible.Value;
                }
                
            }
            set
            {
                isAssignedProcessorVisible = value;
                // Raising the change here lets the column binding update after
                // ProcessorCollectionChange assigns a freshly computed value.
                OnPropertyChanged("IsAssignedProcessorVisible");
            }
            
        }

        /// <summary>
        /// Returns height column header based on metric or us units.
        /// </summary>
        public string ShadeHeightColumnHeader
        {
            get
            {
                // Millimetres are used only when the metric system is on and the project does not
                // support shade drawing mode. With drawing mode supported, the height header stays
                // in inches even for metric projects, while the width header below follows the
                // metric flag alone.
                return languageManager.GetString((ProjectModelView.Instance.IsMetricSystemEnabled && !Project.Instance.IsShadeDrawingModeSupported) ? I18NStringKey.HeightMm : I18NStringKey.HeightInch);
            }
        }

        /// <summary>
        /// Returns width column header based on metric or us units.
        /// </summary>
        public string ShadeWidthColumnHeader
        {
            get
            {
                return languageManager.GetString(ProjectModelView.Instance.IsMetricSystemEnabled ? I18NStringKey.WidthMm : I18NStringKey.WidthInch);
            }
        }
        #endregion

        #region ConfigureCommands

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            this.EditShadeTemplatesCommand = new DelegateCommand<object>(this.OpenEditShadeTemplatesView);
            // Index 0 requires the project to have at least one processor system. Only that
            // system's processor collection is watched, so changes in other systems do not trigger
            // a refresh.
            AddCollectionChangeListener(ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection, ProcessorCollectionChange);
        }

        #endregion

        #region Command Implementation

        /// <summary>
        /// Opens the edit shade templates dialog.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void OpenEditShadeTemplatesView(object parameter)
        {
            // Get dialog handle
            var dialogHandle = this.PrepareDialog("UserDefinedShadeTemplatesView");

            // The dialog is prepared by view name and shown modally under the localized
            // edit-shades title.
            this.ShowViewAsModalDialog(dialogHandle, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.EditShades));
        }

        #endregion

        /// <summary>
        /// Function to Process collection change event for processorCollection.
        /// </summary>
        /// <param name="e">Type of event.</param>
        private void ProcessorCollectionChange(CollectionChangeEventArgs e)
        {
            // Assigning through the property stores the result and raises the change notification,
            // which fixes the cached value described on the field.
            IsAssignedProcessorVisible = CanShowAssignedProcessor();
            ShadeGroupModelViewCollection shadeGroupModelViewCollection = null;

            if (IsAssignedProcessorVisible)
            {
                // Only these two derived screens supply a selected area; for any other subclass
                // the collection stays null and nothing is refreshed.
                if (this is ShadeScheduleViewModel)
                {
                    shadeGroupModelViewCollection = ((ShadeScheduleViewModel)this).SelectedAreaModelView.ShadeGroupModelViewCollection;
                }
                else if (this is ShadeControllableOutputViewModel)
                {
                    shadeGroupModelViewCollection = ((ShadeControllableOutputViewModel)this).SelectedAreaModelView.ShadeGroupModelViewCollection;
                }

                if (shadeGroupModelViewCollection != null && shadeGroupModelViewCollection.Any())
                {
                    // Each shade group recomputes its controlling processor, so the shown
                    // processor follows the new set of processors.
                    shadeGroupModelViewCollection.ForEach(shadeGroupModelView => shadeGroupModelView.RefreshControllingProcessor());
                }
            }
        }

        /// <summary>
        /// Check if multiple processor systems are in the project.
        /// </summary>
        private bool CanShowAssignedProcessor()
        {
            // All three conditions must hold. For example, a RadioRa3 project allowing 2
            // processors with only one processor shows the column only if some shade switchleg has
            // no link assignment; with two processors it shows regardless of shades.
            return GulliverConfiguration.Instance.ProductType == ProductType.RadioRA2 &&
                Project.GetMaximumProcessorsAllowedForRadioRa3() > 1 &&
                (ProjectModelView.GetInstance.ProcessorSystemsCollection[0].ProcessorModelViewCollection.Count > 1 || IsAnyShadeIsUnassigned());
        }

        private bool IsAnyShadeIsUnassigned()
        {
            bool istrue = false;


            // Without shades there is nothing to check, so the result stays false.
            if (ProjectModelView.GetInstance.HasShades)
            {
              
               if(ProjectModelView.GetInstance.AllShadeSwitchlegs.Any(shade => !shade.GetLinksAssignedTo().Any()))
                {
                    istrue = true;
                }
            }

            return istrue;
        }

    }
}
