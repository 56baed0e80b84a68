using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class AboutViewModel : ViewModelBase
	{
		private readonly Assembly assembly;

		public AboutViewModel()
		{
			// When there is no entry assembly, AssemblyPath and AssemblyCopyright stay null.
			this.assembly = Assembly.GetEntryAssembly( );
			if( this.assembly != null )
			{
				this.AssemblyPath = System.IO.Path.GetDirectoryName( this.assembly.Location );
				object[] customAttributes = this.assembly.GetCustomAttributes( typeof( System.Reflection.AssemblyCopyrightAttribute ), false );
				this.AssemblyCopyright = customAttributes.Length == 0 ? string.Empty : ( customAttributes [ 0 ] as System.Reflection.AssemblyCopyrightAttribute ).Copyright;
			}
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions( );
			this.SubscribeToUICommunicationEvent<UICommunicationEvent>( new Action<UICommunicationEventArgs>( this.OnWindowOpen ), UICommunicationType.OpenAboutDialog, null, false );
		}

		public string AssemblyVersion => GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion( ) + GulliverConfiguration.Instance.GetInstanceSuffix( );

		public string ApplicationInformation => CoreInfrastructureUtilities.ApplicationInformation;

		public string AssemblyCopyright { get; private set; }

		public string AssemblyPath { get; private set; }

		/// <summary>
		/// Formats the date as an abbreviated month, the day without a leading zero and a
		/// four-digit year, using the current culture.
		/// </summary>
		public string BuiltOnDate => string.Format( "{0:MMM d, yyyy}", this.GetAssemblyBuiltDate( ) );

		public ProductType CurrentProductType => GulliverConfiguration.Instance.ProductType;

		/// <summary>
		/// False when no licence path is configured or the configured file does not exist.
		/// </summary>
		public bool HasEULAFile { get { return !string.IsNullOrEmpty( GulliverCoreConfiguration.Instance.EulaFile ) && File.Exists( GulliverCoreConfiguration.Instance.EulaFile ); } }

		public string CurrentProductTypeText
		{
			get
			{
				string result = QuantumResiUtilities.GetAppDisplayName( );
				// In design-only builds, the localized design-only label is appended in
				// parentheses after the app name.
				if( ApplicationViewModel.Instance.IsDesignOnlyBuild )
					result += " (" + VisualIdManager.GetManager( ).GetString( I18NStringKey.DesignOnlyMode ) + ")";
				return result;
			}
		}

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands( );
			this.CloseAboutViewCommand = new DelegateCommand<object>( new Action<object>( this.CloseAboutView ) );
			this.ViewLicenseAgreementCommand = new DelegateCommand<object>( new Action<object>( this.LaunchLicenceAgreement ) );
		}

		public ICommand CloseAboutViewCommand { get; private set; }

		public ICommand ViewLicenseAgreementCommand { get; private set; }

		private void LaunchLicenceAgreement( object parameter )
		{
			string eulaFile = GulliverCoreConfiguration.Instance.EulaFile;

			if( File.Exists( eulaFile ) )
			{
				try
				{
					// UseShellExecute opens the file with the program the system associates with
					// its type. A Win32Exception, for example when no program is registered,
					// becomes an information message instead of an unhandled error.
					Process.Start( new ProcessStartInfo { FileName = eulaFile, UseShellExecute = true } );
				}
				catch( Win32Exception )
				{
					this.MessageDialogService.ShowInformation( BelridorI18NReader.GetReader().GetInstance().GetString( I18NStringKey.EulaDidNotOpenMessage ) );
				}
			}
			else
				this.MessageDialogService.ShowInformation( languageManager.GetString( I18NStringKey.ErrSureNoLicenseAgreementFiles ) );
		}

		private void CloseAboutView( object parameter )
		{
			this.ClosePopupView( "AboutDialog" );
		}

		private void OnWindowOpen( UIEventArgs eventArgs )
		{
			OnPropertyChanged( "CurrentProductType" );
			OnPropertyChanged( "CurrentProductTypeText" );
		}

		private DateTime GetAssemblyBuiltDate( )
		{
			// The build date is the entry assembly file's last write time, converted from UTC to
			// local time, so anything that rewrites the file changes the shown date.
			return TimeZoneInfo.ConvertTimeFromUtc( new FileInfo( this.assembly.Location ).LastWriteTimeUtc, TimeZoneInfo.Local );
		}
	}
}
