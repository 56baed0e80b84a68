/*
 * Defines the wizard's host view, which keeps its UI context in the control's resources and
 * announces when it unloads. The context must be supplied at construction. The Unloaded handler
 * wired in the XAML then publishes that context with the unload message, so listeners can tell
 * which wizard closed.
 */
namespace Belridor.Gulliver.QuantumResi
{
	using Belridor.Gulliver.CoreInfrastructure;
	using Belridor.Gulliver.UIFramework.WpfCore;
	using Belridor.Gulliver.UIFramework.WpfCore.Utils;
	using System.Windows;
	using System.Windows.Controls;

	using UIFramework.WpfCore.Events;

	/// <summary>
	/// Interaction logic for EngravingManagerWizardView.xaml
	/// </summary>
	public partial class EngravingManagerWizardView : UserControl, IView, IUIContextAware
	{
		/// <summary>
		/// Ctor
		/// </summary>
		/// <param name="uiContext">the UI Context</param>
		public EngravingManagerWizardView(UIContext	uiContext)
		{
			// Stored before InitializeComponent so the resource exists while the XAML content is
			// built.
			UIContext = uiContext;

			this.InitializeComponent();
		}

		/// <summary>
		/// Gets the UIContext for this view
		/// </summary>
		public UIContext UIContext
		{
			get { return (UIContext)Resources["UIContext"]; }
			private set { Resources["UIContext"] = value; }
		}

		object IView.DataContext
		{
			get { return this.DataContext; }
			set { this.DataContext = value; }
		}

		private void EngravingManagerWizardView_Unloaded(object sender, RoutedEventArgs e)
		{
			UICommunicationEventArgs eventArgs = new(UIContext, QuantumResiUICommunicationType.EngravingManagerWizardViewUnloaded);
			Singleton<ServiceLocator>.Instance.GetEventMessenger().PublishUICommunicationEvent(eventArgs);
		}
	}
}
