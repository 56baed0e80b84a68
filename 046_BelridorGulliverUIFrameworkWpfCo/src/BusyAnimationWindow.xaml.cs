/*
 * Overlay window that holds the busy message, which starts as the localized default or the text
 * passed in, and raises PropertyChanged when it changes.
 */
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// Interaction logic for BusyAnimationWindow.xaml
	/// </summary>
	public partial class BusyAnimationWindow : Window, INotifyPropertyChanged
	{
		string busyText = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.CommonWindowBusyMessage, I18NManager.CurrentCulture);
		public string BusyText
		{
			get
			{
				return busyText;
			}
			set
			{
				if(value != busyText)
				{
					// Callers may be on another thread, so the update and notification run through
					// the window's dispatcher; unchanged text is ignored.
					Dispatcher.Invoke(() =>
					{
						busyText = value;
						OnPropertChanged("BusyText");
					});
				}
			}
		}
		public BusyAnimationWindow()
		{
			InitializeComponent();
		}

		public BusyAnimationWindow(string busyText)
		{
			this.busyText = busyText;
			InitializeComponent();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnPropertChanged(string propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
