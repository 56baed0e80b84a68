/*
 * Written for the build: the area function templates window (AreaTemplateView, opened by AreaFunctionDetailsViewModel
 * and the floor plan's template panel) is composed with this view model, and the first commit lacks it. It lists
 * the project's area templates, selects the one the opener hands over in its EditAreaTemplate message, and
 * announces each selection in the area-function context, where the associated-areas tree
 * (AreaFunctionsAreasTreeViewModel) takes it up.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaTemplateViewModel : ViewModelBase
    {
        private AreaTemplateModelView selectedAreaTemplate;

        public AreaTemplateModelViewCollection AreaTemplates
        {
            get { return ProjectModelView.GetInstance.AreaTemplateModelViewCollection; }
        }

        public AreaTemplateModelView SelectedAreaTemplate
        {
            get { return selectedAreaTemplate; }
            set
            {
                if (selectedAreaTemplate != value)
                {
                    selectedAreaTemplate = value;
                    RaisePropertyChangedEvent("SelectedAreaTemplate");
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(QuantumResiUIContext.AreaFunction, value));
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnEditAreaTemplate,
                QuantumResiUICommunicationType.EditAreaTemplate,
                args => args.UIContext == QuantumResiUIContext.AreaFunction);
        }

        private void OnEditAreaTemplate(UICommunicationEventArgs eventArgs)
        {
            SelectedAreaTemplate = eventArgs.Data as AreaTemplateModelView;
        }
    }
}
