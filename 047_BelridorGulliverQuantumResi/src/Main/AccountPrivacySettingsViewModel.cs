/*
 * Holds the user's two privacy choices for the sign-in flow as nullable flags, where null means
 * not yet chosen. Save is enabled only once both have a value. It writes them to
 * UserPrivacySettingsProvider and then broadcasts PrivacySettingsSaved. A LoginSuccessful
 * broadcast clears both, so every sign-in starts undecided.
 */
using System.Windows.Input;

using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class AccountPrivacySettingsViewModel : ViewModelBase
	{
		private bool? shareCrashReport;
		private bool? shareUsageData;

		public User CurrentUser { get { return UserManager.Instance.GetCurrentUser( ); } }

		public ICommand SaveAndContinueCommand { get; private set; }

		public bool? ShareCrashReport
		{
			get { return this.shareCrashReport; }
			set
			{
				// Each change re-queries the save command, so it becomes enabled as soon as the
				// second choice is made.
				if( this.shareCrashReport != value )
				{
					this.shareCrashReport = value;
					OnPropertyChanged( "ShareCrashReport" );
					RaiseCanExecuteChanged( this.SaveAndContinueCommand );
				}
			}
		}

		public bool? ShareUsageData
		{
			get { return this.shareUsageData; }
			set
			{
				if( this.shareUsageData != value )
				{
					this.shareUsageData = value;
					OnPropertyChanged( "ShareUsageData" );
					RaiseCanExecuteChanged( this.SaveAndContinueCommand );
				}
			}
		}

		protected override void ConfigureCommands( )
		{
			this.SaveAndContinueCommand = new DelegateCommand<object>( SaveAndContinue, SaveAndContinueCanExecute );
		}

		protected override void ConfigureEventSubscriptions( )
		{
			base.ConfigureEventSubscriptions( );
			this.SubscribeToUICommunicationEvent<UICommunicationEvent>( OnLoginSuccessful, ( UICommunicationType )QuantumResiUICommunicationType.LoginSuccessful );
		}

		private bool SaveAndContinueCanExecute( object obj )
		{
			return this.ShareCrashReport.HasValue && this.ShareUsageData.HasValue;
		}

		private void SaveAndContinue( object obj )
		{
			// Crash reporting is written before usage data. Each provider setter rewrites the
			// settings file and switches its monitoring service.
			if( this.ShareCrashReport.HasValue )
				UserPrivacySettingsProvider.Instance.ShareCrashReport = this.ShareCrashReport.Value;
			if( this.ShareUsageData.HasValue )
				UserPrivacySettingsProvider.Instance.ShareUsageData = this.ShareUsageData.Value;
			// Published only after both values are stored, so listeners see the saved settings.
			this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>( new Belridor.Gulliver.UIFramework.WpfCore.Events.UICommunicationEventArgs( ( UICommunicationType )QuantumResiUICommunicationType.PrivacySettingsSaved ) );
		}

		private void OnLoginSuccessful( UICommunicationEventArgs obj )
		{
			this.ShareCrashReport = null;
			this.ShareUsageData = null;
		}
	}
}
