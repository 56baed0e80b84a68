/*
 * Code-behind for the panel that lists devices assigned to a link. The constructor puts the UI
 * context and two hand cursors into the control's resource dictionary before the markup is built.
 * A Space key press in the device list publishes a link-assignments-deleted message through the
 * service locator's event messenger, carrying this view's context.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LinkAssignedItemsGraphView.xaml
    /// </summary>
    public partial class LinkAssignedItemsGraphView : UserControl, IView
    {
        #region constructor
        public LinkAssignedItemsGraphView(UIContext uiContext)
        {
            UIContext = uiContext;
            LoadResource();
            // This runs after the context and cursors have been added to Resources, so keyed
            // lookups made while the markup loads can already find them.
            this.InitializeComponent();
        }
        #endregion

        #region public properties

        /// <summary>
        /// Property that has been used to set the context of the current view model
        /// </summary>
        public UIContext UIContext
        {
            get
            {
                // The context is kept in Resources under the key "UIContext" rather than in a
                // field, which makes it reachable by resource lookup from the view's markup.
                return (UIContext)Resources["UIContext"];
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        #endregion

        #region private methods
        /// <summary>
        /// Each cursor is read from a manifest resource of the entry assembly, not of this
        /// assembly. A missing resource gives a null stream, and then that cursor is simply not
        /// added.
        /// </summary>
        private void LoadResource()
        {
            //loaded the cursor as resources to the UI
            var opencusrorstream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(@"Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur");
            if (opencusrorstream != null)
            {
                var opencursor = new Cursor(opencusrorstream);
                Resources.Add("OpenHandCursor", opencursor);

                // The stream is released only after the cursor has been built from it.
                opencusrorstream.Close();
                opencusrorstream.Dispose();
            }

            var closecusrorstream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream(@"Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");

            if (closecusrorstream != null)
            {
                var closecursor = new Cursor(closecusrorstream);
                Resources.Add("CloseHandCursor", closecursor);

                closecusrorstream.Close();
                closecusrorstream.Dispose();
            }
        }

        private void UnassignSelectedDevices_KeyDown(object sender, KeyEventArgs e)
        {
            UIContext uiContext = UIContext;
            // Only Space triggers removal, and every other key is ignored here.
            if (e.Key == Key.Space)
            {
                // send UI communication event to delete selected LAs
                UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.LinkAssignmentsDeleted, uiContext);
                // The view deletes nothing itself. It publishes the event with its own context and
                // leaves the deletion to whatever handles that message.
                Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(uiCommunicationEventArgs);
            }
        }
        #endregion
    }
}
