/*
 * Holds progress state for binding: a value, a status label, visibility, a cancel flag, a summary
 * and a close command. Each raises a property change notification only when its value actually
 * changes. Callers set the label and value through Initialize and Update. Derived classes drive
 * the value with the increment and completion helpers, or set the label from a localized string
 * key.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.UIFramework;
using System;
using System.Threading;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common
{
	/// <summary>
	/// MinimumValue = 0, MaximumValue = 100 and IncrementStepValue = 1 are considered by default.
	/// Based on this initial values, progress bar will show the values from 0 to 100.
	/// If we want to give some i.e. MinimumValue = 10, MaximumValue = 50 and IncrementStepValue = 1
	/// then progress values will be displayed from 10 to 50.
	/// </summary>
	public class ProgressBar : NotifiableDependencyObjectBase, IDisposable
	{
		private const double InitialValue = 0;
		private const double MaxValue = 100;
		private const double IncrementStepValue = 1;
		private const int SimulateProgessBarCompleteSleepValue = 2;
		private bool isCancelationRequested = false;

		public ProgressBar()
		{
		}

		private double value;
		public double Value
		{
			get { return value; }
			private set
			{
				if (this.value != value)
				{
					this.value = value;
					// StatusText is raised too, because its text includes the value when
					// ShowValueInStatusText is on.
					OnPropertyChanged("Value");
					OnPropertyChanged(nameof(StatusText));
				}
			}
		}

		public virtual double MinimumValue
		{
			get { return InitialValue; }
		}

		public virtual double MaximumValue
		{
			get { return MaxValue; }
		}

		private string statusText;

		public string StatusText
		{
			get
			{
				if (ShowValueInStatusText)
				{
					// For example, a label of Saving with Value 40 gives Saving 40%.
					return statusText + " " + Value.ToString() + "%";
				}

				return statusText;
			}
			private set
			{
				if (statusText != value)
				{
					statusText = value;
					OnPropertyChanged("StatusText");
				}
			}
		}

		private bool visible;
		public bool Visible
		{
			get { return visible; }
			set
			{
				if (visible != value)
				{
					visible = value;
					OnPropertyChanged("Visible");
				}
			}
		}

		private bool showValueInStatusText = true;

		public bool ShowValueInStatusText
		{
			get { return showValueInStatusText; }
			set
			{
				if (showValueInStatusText != value)
				{
					showValueInStatusText = value;
					OnPropertyChanged("ShowValueInStatusText");
					OnPropertyChanged(nameof(StatusText));
				}
			}
		}

		public bool IsIndeterminate
		{
			get;
			private set;
		}

		public bool IsCancelationRequested
		{
			get { return isCancelationRequested; }
			set
			{
				if (isCancelationRequested != value)
				{
					isCancelationRequested = value;
					OnPropertyChanged("IsCancelationRequested");
				}
			}
		}

		private string progressSummary;

		public string ProgressSummary
		{
			get { return progressSummary; }
			set
			{
				if (progressSummary != value)
				{
					progressSummary = value;
					OnPropertyChanged("ProgressSummary");
				}
			}
		}

		private ICommand closeProgressBarCommand;

		public ICommand CloseProgressBarCommand
		{
			get
			{
				return closeProgressBarCommand;
			}
			set
			{
				if (closeProgressBarCommand != value)
				{
					closeProgressBarCommand = value;
					OnPropertyChanged("CloseProgressBarCommand");
				}
			}
		}

		public void Initialize(string statusText)
		{
			Value = MinimumValue;
			StatusText = statusText;
		}

		public void Update(string statusText, double value)
		{
			Value = value;
			StatusText = statusText;
		}

		protected virtual void IncrementProgressBar()
		{
			// Adds one step only while the value is below MaximumValue, so repeated calls starting
			// from a whole number stop at 100.
			if (Value < MaximumValue)
			{
				Value += IncrementStepValue;
			}
		}

		protected virtual void CompleteProgressBar()
		{
			// Steps one unit at a time with a 2 ms sleep per step on the calling thread, so
			// completing from 0 blocks for about 100 steps. QuicklyCompleteProgressBar jumps
			// straight to the maximum instead.
			while (Value < MaximumValue)
			{
				Value += IncrementStepValue;
				Thread.Sleep(SimulateProgessBarCompleteSleepValue);
			}
		}

		protected virtual void QuicklyCompleteProgressBar()
		{
			Value = MaximumValue;
		}

		protected virtual void SetProgressBarText(ProgressBarTextEventArgs e)
		{
			// Looks up the label for the event's string key through the shared I18N reader, and
			// restarts the value at MinimumValue.
			Initialize(languageManager.GetString(e.LabelStringKey, null));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Each overriden Dispose method should release the resources specific to the class.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Created once, when the type is first used, and shared by all instances.
		/// </summary>
		private static readonly IBelridorI18NReaderInstance languageManager = VisualIdManager.GetManager().GetI18NManager();
	}
}
