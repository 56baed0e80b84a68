/*
 * IPUtilityLibrary: absent from the first commit; written from its one caller (the processor
 * deactivation of ActivateProcessorsRightViewModel: after a migrated processor's rollback, the
 * processor its connection moved to has its communication detail added to the screen). Inferred
 * from the names: the processor is reached again through its current communication detail (its
 * address): the cached communication client, bound to the old one, is dropped so the screen's next
 * request opens a new client. Only the members that caller uses.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    public class IPUtilityLibrary
    {
        private static readonly IPUtilityLibrary instance = new IPUtilityLibrary();

        public static IPUtilityLibrary GetInstance() => instance;

        public void AddCommunicationDetailToControl(ViewModelBase control, ProcessorModelView processorModelView)
        {
            processorModelView.RemoveCommunicationClient();
        }
    }
}
