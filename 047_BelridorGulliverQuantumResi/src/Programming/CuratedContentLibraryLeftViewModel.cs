/*
 * Lists the curated content templates and keeps one of them selected. Each new selection is
 * published as an ObjectSelectedEvent in this view model's UIContext, so the main view can show
 * that template's layers. Initialize selects the first template when none is chosen. A UI state
 * query republishes the current choice for listeners that ask later.
 */
using System.Collections.Generic;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class CuratedContentLibraryLeftViewModel : ViewModelBase
    {
        public IReadOnlyList<DomainObjects.CuratedContentLibrary.ContentTemplateInfo> Templates
        {
            get
            {
                // Read from the store singleton on every access and not copied.
                return DomainObjects.CuratedContentLibrary.ContentTemplateStore.Instance.AllTemplates;
            }
        }

        private DomainObjects.CuratedContentLibrary.ContentTemplateInfo selectedContentTemplate;

        public DomainObjects.CuratedContentLibrary.ContentTemplateInfo SelectedContentTemplate
        {
            get { return this.selectedContentTemplate; }
            set
            {
                // Publishes only when the value actually changed and is not null, so clearing the
                // selection sends no event.
                if (this.SetProperty(ref this.selectedContentTemplate, value, nameof(this.SelectedContentTemplate))
                    && value != null)
                {
                    EventMessenger.PublishEvent<Gulliver.UIFramework.WpfCore.Events.ObjectSelectedEvent, Gulliver.UIFramework.WpfCore.Events.UIEventArgs>(
                        new Gulliver.UIFramework.WpfCore.Events.UIEventArgs(
                            this.UIContext,
                            value)
                        );
                }
            }
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // No filter is given, so every UIStateQueryEvent triggers a republish of the current
            // selection.
            this.SubscribeToEvent<Gulliver.UIFramework.WpfCore.Events.UIStateQueryEvent, Gulliver.UIFramework.WpfCore.Events.UIEventArgs>(
                this.OnUIStateQuery);
        }

        private void OnUIStateQuery(UIFramework.WpfCore.Events.UIEventArgs args)
        {
            if (this.selectedContentTemplate != null)
            {
                EventMessenger.PublishEvent<Gulliver.UIFramework.WpfCore.Events.ObjectSelectedEvent, Gulliver.UIFramework.WpfCore.Events.UIEventArgs>(
                    new Gulliver.UIFramework.WpfCore.Events.UIEventArgs(
                        this.UIContext,
                        this.selectedContentTemplate)
                    );
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // An existing selection is kept on a second Initialize call. An empty store leaves the
            // selection null.
            if (this.selectedContentTemplate == null && this.Templates.Count > 0)
            {
                this.SelectedContentTemplate = this.Templates[0];
            }
        }
    }
}
