/*
 * Contract for the mouse hook that reports action keys through ActionEvent, or through
 * ShowActionTriggerPopupEvent while the test popup is armed.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public interface IPreviewMouseDownBehavior : INotifyPropertyChanged
	{
		Func<bool> AreNotificationsEnabledFunc { set; }

		event EventHandler<string> ShowActionTriggerPopupEvent;
		event EventHandler<string> ActionEvent;

		bool ShowActionTriggerPopup { get; }

		ICommand GetActionTriggerCommand { get; }

		void OnMouseEvent(object sender, MouseEventArgs args);
	}
}
