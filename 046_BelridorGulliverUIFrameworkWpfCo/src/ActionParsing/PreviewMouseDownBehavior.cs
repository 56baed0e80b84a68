/*
 * Turns mouse events into action keys for usage tracking. OnMouseEvent checks the notifications
 * gate and asks ActionSourceIdentifier for a key. It then raises ActionEvent or, when the test
 * popup is armed, disarms the popup and sends the key to ShowActionTriggerPopupEvent instead.
 * GetActionTriggerCommand toggles the popup flag, but the flag reads true only while the feature
 * flag value is "QA". Exceptions are logged and do not escape into input handling.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.UIFramework.WpfCore;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	[BelridorLogging]
	public class PreviewMouseDownBehavior : IPreviewMouseDownBehavior
	{
		/// <summary>
		/// The resolver is static and settable so another one can replace the default, and Instance
		/// asks it again on every read.
		/// </summary>
		public static IPreviewMouseDownBehaviorResolver Resolver { get; set; } = new PreviewMouseDownBehaviorResolver();

		public static IPreviewMouseDownBehavior Instance => Resolver.ResolvePreviewMouseDownBehavior();

		internal PreviewMouseDownBehavior()
		{
			showActionTriggerPopup = false;

			GetActionTriggerCommand = new DelegateCommand<object>(OnGetActionTrigger);
			actionSourceIdentifier = new ActionSourceIdentifier();
		}

		public Func<bool> AreNotificationsEnabledFunc
		{
			private get;
			set;
		}

		public event EventHandler<string> ShowActionTriggerPopupEvent;
		public event EventHandler<string> ActionEvent;

		public ICommand GetActionTriggerCommand { get; private set; }
		private void OnGetActionTrigger(object parameter)
		{
			ShowActionTriggerPopup = !ShowActionTriggerPopup;
		}

		private bool showActionTriggerPopup;
		public bool ShowActionTriggerPopup
		{
			// The stored flag is combined with the feature check, so arming the popup outside QA
			// has no visible effect.
			get => FeatureFlagType.BuildType.GetFeatureFlagValue() == "QA" && showActionTriggerPopup;

			set
			{
				showActionTriggerPopup = value;
				// PropertyChanged is raised on every set, even when the value is unchanged.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ShowActionTriggerPopup)));
			}
		}

		/// <summary>
		/// When AreNotificationsEnabledFunc is unset, nothing is reported. A source that is not a
		/// DependencyObject becomes null and yields an empty key.
		/// </summary>
		public void OnMouseEvent(object sender, MouseEventArgs args)
		{
			//IsExceptionMode is not in sync with the preview mouse down. So, we have to apply the check again
			if (AreNotificationsEnabledFunc != null && AreNotificationsEnabledFunc())
			{
				OnMouseEvent(args.OriginalSource as DependencyObject);
			}
		}

		private void OnMouseEvent(DependencyObject originalSource)
		{
			try
			{
				var actionIdentifier = actionSourceIdentifier.IdentifyActionSource(originalSource);

				// The popup takes precedence: one armed click shows its key, even an empty one,
				// instead of raising ActionEvent, and then disarms the popup.
				if (ShowActionTriggerPopup)
				{
					ShowActionTriggerPopup = false;
					ShowActionTriggerPopupEvent?.Invoke(this, actionIdentifier);
				}
				else if (!string.IsNullOrEmpty(actionIdentifier))
				{
					// Empty keys are dropped rather than reported.
					ActionEvent?.Invoke(this, actionIdentifier);
				}
			}
			catch (Exception e)
			{
				Log.LogError(e, "{ErrorMessage}", ErrorMessage);

				// On failure, an armed popup shows the error message with the stack trace and is
				// then disarmed.
				if (ShowActionTriggerPopup)
				{
					ShowActionTriggerPopup = false;
					ShowActionTriggerPopupEvent?.Invoke(this, ErrorMessage + " Stack Trace:\n" + e.StackTrace);
				}
			}
		}

		public const string ErrorMessage = "Exception while trying to get string key for mouse event.";

		private static ILogger<PreviewMouseDownBehavior> Log => BelridorLogging<PreviewMouseDownBehavior>.Log;
		public event PropertyChangedEventHandler PropertyChanged;

		private readonly IActionSourceIdentifier actionSourceIdentifier;
	}
}
