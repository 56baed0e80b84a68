/*
 * Drives the agreement acknowledgment screen for the logged-in user. It reads that user's entry
 * from the acknowledgment data service and flips an agreement when its checkbox command fires.
 * Save is enabled only when nothing remains unaccepted. Saving writes the data and publishes
 * UserAcknowlegmentsSaved. On a successful login the service cache is cleared and both user
 * properties are re-announced, so the screen rebinds to the new user's data.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public class UserAcknowlegmentViewModel : ViewModelBase
	{
		private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
		private class LogT { }

		#region Public Properties
		public ICommand SaveAndContinueCommand { get; private set; }
		public ICommand OpenAgreementDocumentCommand { get; private set; }
		public ICommand ToggleAgreementStatusCommand { get; private set; }
		#endregion

		#region Public Methods
		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			// Save is gated by CanSaveAndContinue, which is re-queried after every toggle.
			SaveAndContinueCommand = new DelegateCommand<object>(SaveAndContinue, CanSaveAndContinue);
			OpenAgreementDocumentCommand = new DelegateCommand<object>(OpenAgreementDocument);
			ToggleAgreementStatusCommand = new DelegateCommand<object>(ToggleAgreementStatus);
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnLoginSuccessful, QuantumResiUICommunicationType.LoginSuccessful);
		}
		#endregion


		#region Private Methods
		private void OnLoginSuccessful(UICommunicationEventArgs obj)
		{
			// Clearing makes the next read of CurrentUserAcknowledgment reload the data and create
			// an entry for the newly logged-in user if needed.
			InstanceContainer.Get<IUserAcknowledgmentDataService>().Clear();

			RaisePropertyChangedEvent(nameof(CurrentUser));
			RaisePropertyChangedEvent(nameof(CurrentUserAcknowledgment));
		}

		private void OpenAgreementDocument(object arg)
		{
			// The argument must be a Tuple whose second item is an AgreementType value, and
			// anything else is only logged.
			if (arg is Tuple<object, object> uriTuple && Enum.IsDefined(typeof(AgreementType), uriTuple.Item2))
			{
				((AgreementType)uriTuple.Item2).OpenDocumentDependingOnType();
			}
			else
			{
				Log.LogInformation("Unable to open agreement document as parameter: {Argument} is invalid", arg);
			}
		}

		public User CurrentUser => UserManager.Instance.GetActualCurrentUser();

		/// <summary>
		/// This is recomputed on each read and is not cached, so it always reflects the service's
		/// current list.
		/// </summary>
		public UserAcknowledgment CurrentUserAcknowledgment => InstanceContainer.Get<IUserAcknowledgmentDataService>().UserAcknowledgments.FirstOrDefault(ack => CurrentUser.Username == ack.UserName);

		private void ToggleAgreementStatus(object arg)
		{
			if (Enum.IsDefined(typeof(AgreementType), arg))
			{
				AgreementType agreementType = (AgreementType)arg;
				Agreement currentAgreement = CurrentUserAcknowledgment?.Agreements.FirstOrDefault(agr => agr.Type == agreementType);

				if (currentAgreement != null)
				{
					// The IsAccepted setter stores the current document version when set to true
					// and clears it when set to false.
					currentAgreement.IsAccepted = !currentAgreement.IsAccepted;
					
					// Save availability depends on every agreement being accepted, so it is
					// re-evaluated after each change.
					RaiseCanExecuteChanged(SaveAndContinueCommand);
				}
			}
		}

		private bool CanSaveAndContinue(object agr)
		{
			// The check reads IsAccepted, which compares each stored version with the version file
			// on disk.
			return !InstanceContainer.Get<IUserAcknowledgmentDataService>().IsCurrentUserAcknowlegmentRequired();
		}

		private void SaveAndContinue(object arg)
		{
			InstanceContainer.Get<IUserAcknowledgmentDataService>().SaveUserAcknowledgments();
			// SaveUserAcknowledgments logs and catches its own errors, so this event is published
			// whether or not the write succeeded.
			EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs(QuantumResiUICommunicationType.UserAcknowlegmentsSaved));
		}
		#endregion
	}
}
