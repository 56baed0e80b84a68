/*
 * Drives the login screen: the login command authenticates the current user on a worker thread,
 * turns the result into a failure flag and a localized message, then checks product authorization
 * and publishes a success or failure UI event. The reset-password command opens the password page
 * in a browser. The offline command marks the project local, signs in without internet and
 * publishes an open-offline-project event. A synchronous check used outside the screen repeats
 * authentication and falls back to offline sign-in when there is no connection. Offline mode is
 * offered only while the internet status reports no connection, tracked from Initialize until
 * disposal.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using AuthenticationService = Belridor.Gulliver.Infrastructure.myBelridorService.AuthenticationService;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.QuantumResi.Main
{
	[BelridorLogging]
	public class LoginViewModel : ViewModelBase, ILoginController
	{
		private bool isAuthenticationFailed;
		private bool isAuthenticating;
		private string authenticationFailedMessage;
		private AuthenticationService.AuthenticationResult authenticationResultStatus;
		private bool isOfflineServerModeAvailable;
		/// <summary>
		/// Both default to shared instances, but the internal setters let code in the same assembly
		/// put other instances in their place.
		/// </summary>
		internal IUserManager UserManager { get; set; } = Belridor.Gulliver.Infrastructure.myBelridorService.UserManager.Instance;
		internal ProductTypeController ProductTypeController { get; set; } = Singleton<ProductTypeController>.Instance;

		private const string ForgotPasswordURL = "http://www.vendor-portal.example/en-US/_layouts/Account/Forms/Login.aspx?action=f";
		private static ILogger<LoginViewModel> Log => BelridorLogging<LoginViewModel>.Log;

		protected override void ConfigureCommands()
		{
			base.ConfigureCommands();
			LoginCommand = new DelegateCommand<object>(InitiateLogin);
			ResetPasswordCommand = new DelegateCommand<object>(BelridorWebsiteLink);
			OpenOfflineServerModeProjectCommand = new DelegateCommand<object>(OpenOfflineServerModeProject);
		}

		public ICommand LoginCommand { get; private set; }
		/// <summary>
		/// Clearing the flag also blanks AuthenticationFailedMessage, so an attempt that resets it
		/// starts with no leftover text; setting it to true leaves the message for the caller to
		/// fill.
		/// </summary>
		public bool IsAuthenticationFailed
		{
			get => isAuthenticationFailed;
			set
			{
				if (isAuthenticationFailed != value)
				{
					isAuthenticationFailed = value;
					if (!isAuthenticationFailed)
					{
						AuthenticationFailedMessage = string.Empty;
					}
					RaisePropertyChangedEvent(nameof(IsAuthenticationFailed));
				}
			}
		}
		public bool IsAuthenticating
		{
			get => isAuthenticating;
			set
			{
				if (isAuthenticating != value)
				{
					isAuthenticating = value;
					RaisePropertyChangedEvent(nameof(IsAuthenticating));
				}
			}
		}
		public AuthenticationService.AuthenticationResult AuthenticationResultStatus
		{
			get => authenticationResultStatus;
			set
			{
				if (authenticationResultStatus != value)
				{
					authenticationResultStatus = value;
					RaisePropertyChangedEvent(nameof(AuthenticationResultStatus));
				}
			}
		}
		public string AuthenticationFailedMessage
		{
			get => authenticationFailedMessage;
			set
			{
				if (authenticationFailedMessage != value)
				{
					authenticationFailedMessage = value;
					RaisePropertyChangedEvent(nameof(AuthenticationFailedMessage));
				}
			}
		}
		public bool IsOfflineServerModeAvailable
		{
			get => isOfflineServerModeAvailable;
			set
			{
				if (isOfflineServerModeAvailable != value)
				{
					isOfflineServerModeAvailable = value;
					// Unlike the other properties, the change notification goes through the
					// asynchronous variant at Render priority instead of being raised inline.
					RaisePropertyChangedEventAsync(nameof(IsOfflineServerModeAvailable), DispatcherPriority.Render);
				}
			}
		}
		
		/// <summary>
		/// Command entry point; the command argument is ignored and every exception is caught and
		/// logged inside PerformLoginAsync.
		/// </summary>
		private async void InitiateLogin(object commandArgs)
		{
			await PerformLoginAsync();
		}
		private async Task PerformLoginAsync()
		{
			try
			{
				// Product authorization is checked only after authentication succeeds; a failed
				// authentication publishes no event and leaves the message set by
				// ProcessAuthentication on screen.
				if (await ValidateAuthenticationAsync())
				{
					var isAuthorized = IsUserAuthorizedForCurrentProduct();
					// An authenticated user without product rights, or with no available product
					// types, still gets a LoginUnsuccessful event.
					var uiCommunicationEventArgs = isAuthorized ? new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.LoginSuccessful)
																: new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.LoginUnsuccessful);
					EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
					if (isAuthorized)
					{
						IsAuthenticationFailed = false;
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception is only logged, and no UI event is published for that attempt.
				Log.LogError(ex);
			}
		}
		
		/// <summary>
		/// ValidateAuthenticationAsync
		/// Validates Authentication of the user 
		/// </summary>
		private async Task<bool> ValidateAuthenticationAsync()
		{
			// Resetting first clears the previous attempt's message through the
			// IsAuthenticationFailed setter.
			IsAuthenticationFailed = false;
			// Authentication runs on the thread pool, and its result is processed only after the
			// await completes.
			var authenticationstatus = await Task.Run(() => UserManager.AuthenticateCurrentUser(true));
			ProcessAuthentication(authenticationstatus);
			return authenticationstatus is AuthenticationService.AuthenticationResult.AuthenticationSuccess;
		}
		
		private bool IsUserAuthorizedForCurrentProduct()
		{
			// Both conditions must hold: a user with product rights but an empty
			// AvailableProductTypes list is not authorized.
			return UserManager.IsUserAuthorizedForProduct() && ProductTypeController.AvailableProductTypes.Any();
		}

		public ICommand ResetPasswordCommand { get; private set; }
		private void BelridorWebsiteLink(object commandArgs)
		{
			QuantumResiUtilities.StartProcessWithURL(ForgotPasswordURL);
		}

		public ICommand OpenOfflineServerModeProjectCommand { get; private set; }
		private void OpenOfflineServerModeProject(object commandArgs)
		{
			// Set before signing in and before publishing, so listeners of the event see a local
			// project.
			ApplicationViewModel.Instance.IsLocalProject = true;
			UserManager.AuthenticateWithoutInternetAccess(true);
			EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.OpenOfflineServerModeProject));
		}
		
		/// <summary>
		/// Maps each result to the failure flag and a localized message; unknown results get the
		/// same message as FetchRolesFromServerFailed, and DbEditingTemporarilyBlocked sets the
		/// flag with an empty message.
		/// </summary>
		private void ProcessAuthentication(AuthenticationService.AuthenticationResult authenticationStatus)
		{
			// Stored first, so bindings on the status update even in cases where the switch sets
			// no message.
			AuthenticationResultStatus = authenticationStatus;
			switch (authenticationStatus)
			{
				case AuthenticationService.AuthenticationResult.AuthenticationSuccess:
					IsAuthenticationFailed = false;
					UpdateUserReferenceId();
					break;
				case AuthenticationService.AuthenticationResult.AuthenticationFailure:
					IsAuthenticationFailed = true;
					AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M22485);
					break;
				case AuthenticationService.AuthenticationResult.DatabaseAccessNotAllowed:
					IsAuthenticationFailed = true;
					AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M28417);
					break;
				case AuthenticationService.AuthenticationResult.UnableToRetrieveUserInformation:
					IsAuthenticationFailed = true;
					AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M29073);
					break;
                case AuthenticationService.AuthenticationResult.QuantumLogicalModelUnsupported:
                    IsAuthenticationFailed = true;
                    AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M36703);
                    break;
                case AuthenticationService.AuthenticationResult.FetchRolesFromServerFailed:
					IsAuthenticationFailed = true;
					AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M28524);
					break;
                case AuthenticationService.AuthenticationResult.QuantumLogicalModelNotEnabled:
                    IsAuthenticationFailed = true;
                    AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M37694);
                    break;
                case AuthenticationService.AuthenticationResult.DbEditingTemporarilyBlocked:
                    IsAuthenticationFailed = true;
                    AuthenticationFailedMessage = string.Empty;
                    break;
                default:
					IsAuthenticationFailed = true;
					AuthenticationFailedMessage = VisualIdManager.GetManager().GetString(I18NStringKey.M28524);
					break;
			}
		}

		/// <summary>
		/// Fetches the user reference on a background task without awaiting it, so the caller
		/// continues at once; a null reply leaves the stored id unchanged, and any failure,
		/// including one wrapped by Result, is only logged.
		/// </summary>
		public void UpdateUserReferenceId()
		{
			_ = Task.Run(() =>
			{
				try
				{
					var userReference = TelsaTraContainer.GetPreferenceManagerApiService().GetUserReferenceAsync().Result;
					if (userReference != null)
					{
						UserManager.UpdateUserReferenceId(userReference.UserReference);
					}
				}
				catch (Exception ex)
				{
					Log.LogError(ex, "Error occurred while fetching User Reference Id from Preference Manager API");
				}
			}
			);
		}

		/// <summary>
		/// Synchronous check: online it authenticates through ProcessAuthentication; offline it
		/// falls back to offline sign-in and reads the current user's IsAuthenticated flag. The
		/// error dialog appears only for a real user, not the dummy one.
		/// </summary>
		public bool IsUserAuthenticated()
		{
			IsAuthenticationFailed = false;
			if (RemoteServiceUtilities.GetInternetStatus())
			{
				ProcessAuthentication(UserManager.AuthenticateCurrentUser(true));
			}
			else
			{
				// Called with null (a real user counts as signed in, the guest does not), where
				// OpenOfflineServerModeProject passes true.
				UserManager.AuthenticateWithoutInternetAccess(null);
				IsAuthenticationFailed = !UserManager.GetCurrentUser().IsAuthenticated;
				if (IsAuthenticationFailed)
				{
					if (!UserManager.IsCurrentUserADummyUser())
					{
						MessageDialogService.ShowError(VisualIdManager.GetManager().GetString(I18NStringKey.M22617));
					}
				}
			}
			return !IsAuthenticationFailed;
		}
		public bool IsUserAllowedToAccessCurrentProduct()
		{
			// Short-circuits, so authorization is checked only for an authenticated user.
			return IsUserAuthenticated() && IsUserAuthorizedForCurrentProduct();
		}
		protected override void OnDispose()
		{
			// Pairs with the subscription in Initialize, so the event source no longer references
			// this view model.
			RemoteServiceUtilities.OnInternetStatusChanged -= OnInternetStatusChanged;
			base.OnDispose();
		}
		public override void Initialize()
		{
			base.Initialize();
			// The initial value is read before subscribing; later changes arrive through
			// OnInternetStatusChanged.
			IsOfflineServerModeAvailable = !RemoteServiceUtilities.IsconnectedToInternet;
			RemoteServiceUtilities.OnInternetStatusChanged += OnInternetStatusChanged;
		}
		private void OnInternetStatusChanged(object? sender, bool isInternetAvailable)
		{
			IsOfflineServerModeAvailable = !isInternetAvailable;
		}
	}
}
