/*
 * Wraps any payload object with a display name so it can be listed in an ExplorerBarItem, and
 * records which group holds it. Only Name raises PropertyChanged, which lets the item template's
 * bound text update when the item is renamed.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System.ComponentModel;

	/// <summary>
	/// This class represents an item in an explorer bar.
	/// </summary>
	public class ExplorerItem : INotifyPropertyChanged
	{
		private object item = null;
		private ExplorerBarItem group = null;
		private string name = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="ExplorerItem" /> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="item">The item.</param>
		public ExplorerItem(string name, object item)
		{
			this.name = name;
			this.item = item;
		}

		/// <summary>
		/// Occurs when a property has changed.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				// Assigning the same name raises no change notification.
				if(this.name != value)
				{
					this.name = value;
					this.OnPropertyChange("Name");
				}
			}
		}

		public object Item
		{
			get
			{
				return this.item;
			}
		}

		public ExplorerBarItem Group
		{
			get
			{
				return this.group;
			}
			set
			{
				// Set by the group's add and insert methods; removing the item from the group does
				// not clear it.
				this.group = value;
			}
		}

		private void OnPropertyChange(string propertyName)
		{
			if(this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
