/*
 * Backs the popup that shows a prepared order mail. A UI event carrying four strings fills in the
 * file path, recipient, subject and body. One command opens the folder of that file, and another
 * closes the popup.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi;

public class EngravingManagerMailDetailsViewModel : ViewModelBase
{
	private string mailRecipient = string.Empty;

	private string mailSubject = string.Empty;

	private string mailBody = string.Empty;

	private string filePath = string.Empty;

	public string MailBody
	{
		get
		{
			return mailBody;
		}
		set
		{
			if (mailBody != value)
			{
				mailBody = value;
				OnPropertyChanged("MailBody");
			}
		}
	}

	public string MailRecipient
	{
		get
		{
			return mailRecipient;
		}
		set
		{
			if (mailRecipient != value)
			{
				mailRecipient = value;
				OnPropertyChanged("MailRecipient");
			}
		}
	}

	public string MailSubject
	{
		get
		{
			return mailSubject;
		}
		set
		{
			if (mailSubject != value)
			{
				mailSubject = value;
				OnPropertyChanged("MailSubject");
			}
		}
	}

	public string EngravingOrderFilePath
	{
		get
		{
			return filePath;
		}
		set
		{
			if (filePath != value)
			{
				filePath = value;
				RaisePropertyChangedEvent("EngravingOrderFilePath");
			}
		}
	}

	public ICommand ShowInFolderCommand { get; private set; }

	public ICommand CloseEngravingOrderEmailPopupCommand { get; private set; }

	protected override void ConfigureEventSubscriptions()
	{
		base.ConfigureEventSubscriptions();
		// Only events for the engraving manager wizard context whose Data is a List<string> reach
		// OnMailPopUpLoad.
		SubscribeToUICommunicationEvent<UICommunicationEvent>(OnMailPopUpLoad, (UICommunicationType)QuantumResiUICommunicationType.OpenMailErrorDialog, (UICommunicationEventArgs args) => args.UIContext == QuantumResiUIContext.EngravingManagerWizard && args.Data is List<string>, true);
	}

	protected override void ConfigureCommands()
	{
		base.ConfigureCommands();
		ShowInFolderCommand = new DelegateCommand<object>(ShowInFolder);
		CloseEngravingOrderEmailPopupCommand = new DelegateCommand<object>(CloseEngravingOrderEmailPopup);
	}

	private void ShowInFolder(object parameter)
	{
		// Opens Windows Explorer on the file's directory, quoting the path so a folder with spaces
		// stays one argument. Example: C:\Orders\Job 1\order.xml opens "C:\Orders\Job 1".
		System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
		{
			FileName = "explorer.exe",
			Arguments = "\"" + System.IO.Path.GetDirectoryName(EngravingOrderFilePath) + "\"",
			UseShellExecute = true
		});
	}

	private void CloseEngravingOrderEmailPopup(object args)
	{
		// Closes the popup registered under this view name.
		ClosePopupView("EngravingManagerEmailView");
	}

	private void OnMailPopUpLoad(UICommunicationEventArgs uiEventArgs)
	{
		// The list order is fixed as path, recipient, subject, body; a list with fewer than four
		// items throws ArgumentOutOfRangeException.
		List<string> list = (List<string>)uiEventArgs.Data;
		EngravingOrderFilePath = list[0];
		MailRecipient = list[1];
		MailSubject = list[2];
		MailBody = list[3];
	}
}
