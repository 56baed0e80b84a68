/*
 * Event arguments that an ExplorerBarItem raises for single items in its list; ExplorerBar reads
 * Item from them and rebuilds them as the Bar types with the group added. Selection and
 * deselection carry the affected item from the list's SelectionChanged change sets. The key
 * variant derives from KeyEventArgs and carries the selected item, which can be null, together
 * with the original key data.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;

	/// <summary>
	/// Event arguement for individual item selected events.
	/// </summary>
	public class ItemSelectedEventArgs : EventArgs
	{
		private ExplorerItem item;

		public ItemSelectedEventArgs(ExplorerItem item)
		{
			this.item = item;
		}

		public ExplorerItem Item
		{
			get
			{
				return this.item;
			}
		}
	}

	/// <summary>
	/// Event arguement for individual item deselected events.
	/// </summary>
	public class ItemDeselectedEventArgs : EventArgs
	{
		private ExplorerItem item;

		public ItemDeselectedEventArgs(ExplorerItem item)
		{
			this.item = item;
		}

		public ExplorerItem Item
		{
			get
			{
				return this.item;
			}
		}
	}

	/// <summary>
	/// Event arguement for individual item key events.
	/// Inherits from key event arguements.
	/// </summary>
	public class ItemKeyEventArgs : KeyEventArgs
	{
		private ExplorerItem item;

		public ItemKeyEventArgs(ExplorerItem item, KeyboardDevice keyboardDevice, System.Windows.PresentationSource inputSource, int timestamp, Key key)
			: base(keyboardDevice, inputSource, timestamp, key)
		{
			this.item = item;
		}

		public ExplorerItem Item
		{
			get
			{
				return this.item;
			}
		}
	}
}
