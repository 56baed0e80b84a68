/*
 * Backs the report preferences screen with the Reports preference category and a ProjectExists
 * flag for bindings. Initialize loads the category and sets the flag if a project is already open.
 * After that, project-loaded events reload the category and set the flag, and close-project events
 * from the Application context clear it.
 */
using System;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting {

    public class ReportPreferencesViewModel : ViewModelBase
    {
        private PreferencesCategoryModelView reportPrefernceCategory;
        private bool projectExists = false;

        public PreferencesCategoryModelView ReportPreferenceCategory
        {
           get 
           { 
               return reportPrefernceCategory; 
           }

          private set
          {
            this.reportPrefernceCategory = value;
            // The setter raises the notification without checking for change, so every reload
            // notifies even if the same object comes back.
            this.OnPropertyChanged("ReportPreferenceCategory");
          }
        }

        public bool ProjectExists
        {
            get { return projectExists; }
            set
            {
                // Raising only on a real change means repeated load events that set true again
                // send no extra notifications.
                if (this.projectExists != value)
                {
                    this.projectExists = value;
                    this.OnPropertyChanged("ProjectExists");
                }
            }
        }
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // There is no filter here, so a project-loaded event from any UI context triggers a
            // reload, while close events count only from the Application context.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(this.OnProjectLoaded), UICommunicationType.ProjectLoaded,(Predicate<UICommunicationEventArgs>) null, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(new Action<UICommunicationEventArgs>(this.OnProjectClosed), UICommunicationType.CloseProject, new Predicate<UICommunicationEventArgs>(args => args.UIContext == UIContext.Application), false);
        }
        public override void Initialize()
        {
            base.Initialize();
            // The category is looked up by the numeric code of the Reports category type.
            this.ReportPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PreferenceCategoryType.Reports.Code);
            if (!ProjectModelView.IsProjectNull)
            {
                ProjectExists = true;
            }
        }

        private void OnProjectLoaded(UIEventArgs eventArgs)
        {
            this.ReportPreferenceCategory = PreferencesCategoryModelView.GetCategoryModelViewById((uint)Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PreferenceCategoryType.Reports.Code);
            ProjectExists = true;
        }
        private void OnProjectClosed(UICommunicationEventArgs args)
        {
            // The category is kept on close; only the flag is cleared.
            ProjectExists = false;
        }
    }
}
