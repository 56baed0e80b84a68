/*
 * Event argument types that ExplorerBar raises outward, each pairing the ExplorerBarItem group
 * that produced the event with the ExplorerItem concerned. The key variant derives from
 * KeyEventArgs, so handlers also get the keyboard device, input source, timestamp and key of the
 * original key release.
 */
namespace Belridor.Gulliver.CommonWpfControls
{
	using System;
	using System.Windows.Input;

	/// <summary>
	/// Event arguement for bar item selected events.
	/// </summary>
	public class BarItemSelectedEventArgs : EventArgs
	{
		/// <summary>
		/// The group that raised the event, passed as the sender by the group's own event.
		/// </summary>
		private ExplorerBarItem bar;
		private ExplorerItem item;

		public BarItemSelectedEventArgs(ExplorerBarItem bar, ExplorerItem item)
		{
			this.bar = bar;
			this.item = item;
		}

		public ExplorerBarItem Bar
		{
			get
			{
				return this.bar;
			}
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
	/// Event arguement for bar item deselected events.
	/// </summary>
	public class BarItemDeselectedEventArgs : EventArgs
	{
		private ExplorerBarItem bar;
		private ExplorerItem item;

		public BarItemDeselectedEventArgs(ExplorerBarItem bar, ExplorerItem item)
		{
			this.bar = bar;
			this.item = item;
		}

		public ExplorerBarItem Bar
		{
			get
			{
				return this.bar;
			}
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
	/// Event arguement for key events.
	/// Inherits from key event arguements.
	/// </summary>
	public class BarItemKeyUpEventArgs : KeyEventArgs
	{
		/// <summary>
		/// For key events Item is the group's selected item at the moment of the key release, which
		/// is null when nothing is selected.
		/// </summary>
		private ExplorerBarItem bar;
		private ExplorerItem item;

		public BarItemKeyUpEventArgs(ExplorerBarItem bar, ExplorerItem item, KeyboardDevice keyboardDevice, System.Windows.PresentationSource inputSource, int timestamp, Key key)
			: base(keyboardDevice, inputSource, timestamp, key)
		{
			this.bar = bar;
			this.item = item;
		}

		public ExplorerBarItem Bar
		{
			get
			{
				return this.bar;
			}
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
