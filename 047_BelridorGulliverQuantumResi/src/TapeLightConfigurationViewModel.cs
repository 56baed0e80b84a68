/*
 * Drives the tape-light setup screen. Both the troubleshooting action and the calculator action
 * pass their target to the context's StartProcess delegate instead of launching anything
 * themselves. Calculator clicks are also recorded as monitoring events whenever the app is not in
 * test mode.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi
{
    public class TapeLightConfigurationViewModel : ViewModelBase
    {
        private const string TapeLightAssistantLink = "https://www.vendor.example/TapeLightCalculator";

        private readonly TapeLightConfigurationViewModelContext context;

        public ICommand OpenTapeLightAssistantLinkCommand { get; private set; }

        public TapeLightConfigurationViewModel(TapeLightConfigurationViewModelContext context) : base((ViewModelContext)context)
        {
            // Stored before Initialize runs, so any override that Initialize reaches can already
            // read the context.
            this.context = context;
            Initialize();
        }

        protected override void OpenTroubleshootingLink(object parameter)
        {
            context.StartProcess(QuantumResiUtilities.GetTapeLightGuideLink(GuideType.Troubleshooting));
        }

        protected override void ConfigureCommands()
        {
            // Base commands are set up first, and this override only adds the calculator command.
            base.ConfigureCommands();
            // The command receives the context's wait-scope factory, which is the same one that
            // was handed to the base context.
            OpenTapeLightAssistantLinkCommand = new DelegateCommand<object>(OpenTapeLightAssistantLink)
            {
                CreateWaitScope = context.CreateWaitScope
            };
        }

        private void OpenTapeLightAssistantLink(object parameter)
        {
            context.StartProcess(TapeLightAssistantLink);
            LogTapeLightAssistantLinkClickEventInAppCenter();
        }

        private static void LogTapeLightAssistantLinkClickEventInAppCenter()
        {
            // Test runs skip logging, so they never send monitoring events.
            if (!CoreInfrastructureUtilities.IsInTestMode)
            {
                DaldeVoUtilities.LogAppCenterEvent("TapeLightAssistant link clicked by user");
            }
        }
    }
}
