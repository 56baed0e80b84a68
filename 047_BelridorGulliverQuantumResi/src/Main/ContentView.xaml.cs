/*
 * Forwards the two events of the transition control declared in the markup to the application-wide
 * event messenger, so composers elsewhere learn when a swap of the main content starts and ends,
 * and can remove the view that was replaced.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Main
{
    /// <summary>
    /// Interaction logic for ContentView.xaml
    /// </summary>
    public partial class ContentView : UserControl, IView
    {
        public ContentView()
        {
            InitializeComponent();
        }

        private void OnTransitionComplete(object sender, RoutedEventArgs e)
        {
            // The hard cast assumes TransitionCompleted is always raised with
            // TransitionCompletedEventArgs; any other argument type throws InvalidCastException.
            var args = (TransitionCompletedEventArgs)e;
            // With no replaced content there is nothing to remove, so no event is sent; otherwise
            // the old content travels as the event data.
            if (args.OldContent != null)
            {
                var eventArgs = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ViewTransitionComplete,
                    args.OldContent);

                Singleton<ServiceLocator>
                    .Instance.GetEventMessenger()
                    .PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);
            }
        }

        private void OnTransitionStarted(object sender, RoutedEventArgs e)
        {
            var args = new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.ViewTransitionStarted);

            Singleton<ServiceLocator>
                .Instance.GetEventMessenger()
                .PublishUICommunicationEvent<UICommunicationEvent>(args);
        }

        #region IView

        /// <summary>
        /// Explicit IView member that forwards to the element's own DataContext, so a view model
        /// assigned through IView is the one WPF bindings see.
        /// </summary>
        object IView.DataContext
        {
            get { return base.DataContext; }
            set { base.DataContext = value; }
        }

        #endregion
    }
}
