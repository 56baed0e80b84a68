/*
 * Shows the layer settings of the template selected in the CuratedContentLibraryProgramming
 * context. A selection event sets SelectedTemplate, and a real change rebuilds LayerSettings as
 * one ContentLayerSettingViewModel per layer, sorted by layer type.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Belridor.Gulliver.DomainObjects.CuratedContentLibrary;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CuratedContentLibraryMainViewModel : ViewModelBase
    {
        private ContentTemplateInfo selectedTemplate;
        public CuratedContentLibraryMainViewModel()
        {
            this.LayerSettings = new ThreadSafeObservableCollection<ContentLayerSettingViewModel>();
        }

        public ThreadSafeObservableCollection<ContentLayerSettingViewModel> LayerSettings
        {
            get;
        }

        public ContentTemplateInfo SelectedTemplate
        {
            get
            {
                return this.selectedTemplate;
            }
            private set
            {
                // The list is rebuilt only when the template actually changes, not when the same
                // template is selected again.
                if (this.SetProperty(ref selectedTemplate, value, nameof(this.SelectedTemplate)))
                {
                    this.RefreshLayerSettings();
                }
            }
        }

        public DelegateCommand<object> SaveCommand
        {
            get;
            private set;
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Only template selections from the library context reach this view model.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnContentTemplateSelected, args
                => (QuantumResiUIContext)args.UIContext == QuantumResiUIContext.CuratedContentLibraryProgramming && args.Data is ContentTemplateInfo );
        }

        private void OnContentTemplateSelected(UIEventArgs args)
        {
            this.SelectedTemplate = args.Data as ContentTemplateInfo;
        }

        private void RefreshLayerSettings()
        {
            // Clear out old settings
            this.LayerSettings.Clear();
            // A null template leaves the list empty after the clear.
            if (this.selectedTemplate == null)
            {
                return;
            }

            // Add sorted list of settings
            foreach (var setting in this.selectedTemplate.LayerDefaults.Values.OrderBy(l => l.ZoneLayerType))
            {
                this.LayerSettings.Add(new ContentLayerSettingViewModel(setting));
            }
        }
    }
}
