/*
 * Hosts the privacy settings markup and keeps its UIContext in the control's resources under the
 * key UIContext, where the markup can reach it. The getter returns null for a missing or
 * differently typed entry.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	/// <summary>
	///     Interaction logic for AccountPrivacySettingsView.xaml
	/// </summary>
	public partial class AccountPrivacySettingsView : UserControl, IView
	{
		public AccountPrivacySettingsView( UIContext uiContext )
		{
			this.InitializeComponent( );
			this.UIContext = uiContext;
		}

		public UIContext UIContext
		{
			get { return this.Resources [ "UIContext" ] as UIContext; }
			private set { this.Resources [ "UIContext" ] = value; }
		}
	}
}
