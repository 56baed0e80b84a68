/*
 * Scripts button answers for message dialogs in tests. Each public method gets the message dialog
 * service from the ServiceLocator singleton, casts it to MockMessageDialogService, and enqueues a
 * delegate that returns one fixed result onto the responder queue for one kind of dialog. An
 * answer has to be enqueued before the code under test shows that dialog. If the registered
 * service is not the mock, the as cast yields null and every member throws a
 * NullReferenceException.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.UIFramework.WpfCore.Utils
{
    public class MessageDialogBoxUtility
    {
        /// <summary>
        /// The change-all and cancel answers share the ShowChangeAllCancelResponders queue, not the
        /// plain cancel queue.
        /// </summary>
        public static void EnqueueChangeAllButtonInMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowChangeAllCancelResponders.Enqueue(MockChangeAll);
        }

        public static void EnqueueCancelButtonInChangeAllCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowChangeAllCancelResponders.Enqueue(MockCancel);
        }

        /// <summary>
        /// Feeds the active-window dialog queue, which is separate from the OK/Cancel queue that
        /// EnqueueOKButtonInMessageDialogBox feeds.
        /// </summary>
        public static void EnqueueOKButtonInActiveWindow()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDialogBoxOnActiveWindowResponders.Enqueue(MockOk);
        }
        
        public static void EnqueueOKButtonInMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowOkCancelResponders.Enqueue(MockOk);
        }

        /// <summary>
        /// MockCancel serves every dialog kind whose cancel answer is CustomDialogResults.Cancel:
        /// change-all, OK/Cancel, yes/no/cancel, continue/cancel, delete and delete-all.
        /// </summary>
        public static void EnqueueCancelButtonInMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowOkCancelResponders.Enqueue(MockCancel);
        }

        public static void EnqueueYesButtonInYesNoMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowYesNoResponders.Enqueue(MockYes);
        }

        public static void EnqueueNoButtonInYesNoMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowYesNoResponders.Enqueue(MockNo);
        }

        public static void EnqueueYesButtonInYesNoCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowYesNoCancelResponders.Enqueue(MockYes);
        }

        public static void EnqueueCancelButtonInYesNoCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowYesNoCancelResponders.Enqueue(MockCancel);
        }

        /// <summary>
        /// Dual-state dialogs answer with DualStateDialogResult: Continue maps to Button1 and
        /// Cancel to Button2.
        /// </summary>
        public static void EnqueueContinueButtonInDualStateMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDualStateDialogResponders.Enqueue(MockDualStateContinue);
        }
        public static void EnqueueCancelButtonInDualStateMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDualStateDialogResponders.Enqueue(MockDualStateCancel);
        }

        /// <summary>
        /// The custom continue/cancel dialog answers with ContinueCancelShowAgainResult, and both
        /// of its scripted answers are the show-again variants.
        /// </summary>
        public static void EnqueueContinueButtonInCustomContinueCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowCustomContinueCancelShowAgainResponders.Enqueue(MockContinueShowAgain);
        }

        public static void EnqueueCancelButtonInCustomContinueCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowCustomContinueCancelShowAgainResponders.Enqueue(MockCancelShowAgain);
        }

        public static void EnqueueContinueButtonInContinueCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowContinueCancelResponders.Enqueue(MockContinue);
        }

        public static void EnqueueCancelButtonInContinueCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowContinueCancelResponders.Enqueue(MockCancel);
        }

        public static void EnqueueDeleteButtonInDeleteCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDeleteCancelResponders.Enqueue(MockDelete);
        }
        public static void EnqueueCancelButtonInDeleteCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDeleteCancelResponders.Enqueue(MockCancel);
        }
        
        /// <summary>
        /// The delete-all dialog is answered with CustomDialogResults.Delete through MockDelete; no
        /// separate delete-all result is used.
        /// </summary>
        public static void EnqueueDeleteAllButtonInDeleteAllCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDeleteAllCancelResponders.Enqueue(MockDelete);
        }

        public static void EnqueueCancelButtonInDeleteAllCancelMessageDialogBox()
        {
            (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).ShowDeleteAllCancelResponders.Enqueue(MockCancel);
        }
        
        /// <summary>
        /// Evaluated on each read: it fetches the service again and returns the mock's current
        /// Message.
        /// </summary>
        public static string Message => (Singleton<ServiceLocator>.Instance.GetMessageDialogService() as MockMessageDialogService).Message;

        /// <summary>
        /// These helpers are passed as method groups, so each Enqueue call adds a new delegate that
        /// returns the same constant.
        /// </summary>
        private static CustomDialogResults MockOk()
        {
            return CustomDialogResults.OK;
        }

        private static CustomDialogResults MockYes()
        {
            return CustomDialogResults.Yes;
        }

        private static CustomDialogResults MockNo()
        {
            return CustomDialogResults.No;
        }

        private static DualStateDialogResult MockDualStateContinue()
        {
            return DualStateDialogResult.Button1;
        }

        private static DualStateDialogResult MockDualStateCancel()
        {
            return DualStateDialogResult.Button2;
        }

        private static CustomDialogResults MockCancel()
        {
            return CustomDialogResults.Cancel;
        }

        private static CustomDialogResults MockContinue()
        {
            return CustomDialogResults.Continue;
        }

        private static CustomDialogResults MockDelete()
        {
            return CustomDialogResults.Delete;
        }

        private static CustomDialogResults MockChangeAll()
        {
            return CustomDialogResults.ChangeAll;
        }

        private static ContinueCancelShowAgainResult MockContinueShowAgain()
        {
            return ContinueCancelShowAgainResult.ContinueShowAgain;
        }

        private static ContinueCancelShowAgainResult MockCancelShowAgain()
        {
            return ContinueCancelShowAgainResult.CancelShowAgain;
        }
    }
}
