/*
 * Backs the processor-not-responding dialog with three commands: close it, deactivate every
 * processor, or reset the project's local and cloud data. Each command ignores its parameter, runs
 * its action, then closes the dialog by the same DialogName key.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.ProjectUploadToCloud;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class ProcessorNotRespondingViewModel : ViewModelBase
    {
        public ICommand ClosePopupCommand { get; private set; }
        public ICommand DeactivateAllProcessorsCommand { get; private set; }
        public ICommand CloneProjectCommand { get; private set; }
        /// <summary>
        /// Base setup runs before the three commands are created; their setters are private, so
        /// they are assigned only here.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
            DeactivateAllProcessorsCommand=new DelegateCommand<object>(DeactivateAllProcessors);
            CloneProjectCommand = new DelegateCommand<object>(CloneProject);
        }

        private void CloneProject(object obj)
        {
            PlaceIntegrationSyncHelper.Instance.ResetLocalAndCloudData(true);
            // The close comes only after the reset call returns, so the dialog stays open while
            // the reset runs.
            CloseDialog(QuantumResiConstants.ProcessorNotRespondingView.ToString());
        }

        private void DeactivateAllProcessors(object obj)
        {
            ProjectModelView.GetInstance.ResetActivationDataForAllDevices(true, false);
            CloseDialog(QuantumResiConstants.ProcessorNotRespondingView.ToString());
        }

        private void ClosePopup(object obj)
        {
            CloseDialog(QuantumResiConstants.ProcessorNotRespondingView.ToString());
        }
    }
}
