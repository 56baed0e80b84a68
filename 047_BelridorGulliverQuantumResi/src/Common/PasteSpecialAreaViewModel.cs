/*
 * Backs the paste-special popup for areas. A PasteSpecialPopupOpened message with a bool payload
 * records whether the target area is a leaf and which UIContext sent it. Bindings are then told to
 * re-read IsCreateNewAreaEnabled, which compares the clipboard contents with that flag. The paste
 * and close commands publish UI messages tagged with the context stored at the last opening.
 */
using System.Collections.ObjectModel;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.DomainObjects.Preferences;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class PasteSpecialAreaViewModel : ViewModelBase
    {
        #region Constructors

        public PasteSpecialAreaViewModel()
            : base()
        {
        }

        #endregion

        #region Properties       

        public ObservableCollection<PasteSpecialOption> PasteSpecialOptionsCollection
        {
            get
            {
                return PasteSpecialPreferenceFactory.GetPreferenceOptions(PasteTypes.Area);
            }
        }

        public ICommand PasteSpecialCommand { get; private set; }

        public ICommand ClosePopupCommand { get; private set; }

        /// <summary>
        /// Stays false until an opening message supplies a bool, so before then a leaf area on the
        /// clipboard still disables creating a new area.
        /// </summary>
        private bool IsTargetAreaLeafNode = false;

        /// <summary>
        /// Context sent with paste and close messages. It is Design until the first opening message
        /// replaces it.
        /// </summary>
        private UIContext currectUIContext = UIContext.Design;

        /// <summary>
        /// Gets whether event is raised in the context of Create new Area.
        /// </summary>
        public bool IsCreateNewAreaEnabled
        {
            get
            {
                // Reading this getter can change state: on the disabled path it marks the option
                // at index 4 as selected, and every binding refresh applies this again.
                AreaModelView areaModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as AreaModelView;

                if (areaModelView != null)
                {
                    // Example: a leaf clipboard area with a leaf target gives true, and a non-leaf
                    // clipboard area or a non-leaf target gives false. A clipboard holding no
                    // AreaModelView gives true.
                    if (!areaModelView.IsLeaf || !IsTargetAreaLeafNode)
                    {
                        //When Pasting Root Area or when clipboard object has LeafType -> disable Create new area also make selection as Paste into selected area.
                        PasteSpecialOptionsCollection[4].IsOptionSelected = true;
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion

        #region Methods

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            ClosePopupCommand = new DelegateCommand<object>(ClosePopup);
            // CanExecutePasteSpecial always returns true, so the paste command is never disabled.
            PasteSpecialCommand = new DelegateCommand<object>(PasteSpecial, CanExecutePasteSpecial);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            SubscribeToUICommunicationEvent<UICommunicationEvent>(PopupOpened, (UICommunicationType)QuantumResiUICommunicationType.PasteSpecialPopupOpened);
        }

        private void ClosePopup(object parameter)
        {
            UICommunicationEventArgs uiMessage = new UICommunicationEventArgs(currectUIContext, (UICommunicationType)QuantumResiUICommunicationType.PasteSpecialPopupClosed);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiMessage);
        }

        private bool CanExecutePasteSpecial(object sender)
        {
            return true;
        }

        private void PasteSpecial(object parameter)
        {
            UICommunicationEventArgs uiMessage = new UICommunicationEventArgs(currectUIContext, (UICommunicationType)QuantumResiUICommunicationType.PasteSpecialArea);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiMessage);
        }

        private void PopupOpened(UICommunicationEventArgs args)
        {
            // Messages without a bool payload are ignored, and the previous leaf flag and context
            // stay in place.
            if (args.Data is bool)
            {
                IsTargetAreaLeafNode = (bool)args.Data;
                currectUIContext = args.UIContext;
                // The notification comes after both fields are set, so the getter reads the new
                // leaf flag.
                OnPropertyChanged("IsCreateNewAreaEnabled");
            }
        }

        #endregion
    }
}
