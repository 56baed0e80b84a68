/*
 * Keeps the wiring report's column choices and cover-page choice in step with user preferences,
 * and tells the report when either changes. Column visibility is a flag set: Initialize loads it
 * from preferences, and UpdateReportColumnCommand toggles one named flag. The SelectedColumnOption
 * setter then saves the new mask and publishes a wiring parameters change. The cover-page flag has
 * no field of its own; every read and write goes straight to the preference store, and other bits
 * in that stored value are kept. Changes to page-number printing also mark the wiring report
 * option as needing a refresh.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System;
	using System.Linq;
	using System.Windows.Input;

	using Belridor.Gulliver.CoreInfrastructure;
	using Belridor.Gulliver.ModelViews;
	using Belridor.Gulliver.UIFramework.WpfCore;

	using WiringReportColumnOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.WiringReportColumnOptions;
	using PrintCoverPageUserOptions = Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations.PrintCoverPageUserOptions;

	/// <summary>
	///     ViewModel for the WiringReportParametersView.
	/// </summary>
	public class WiringReportParametersViewModel : ReportParametersViewModelBase
	{
		/// <summary>
		/// Cached column mask; only Initialize writes it directly, so loading neither saves nor
		/// publishes.
		/// </summary>
		private WiringReportColumnOptions selectedColumnOption;

		/// <summary>
		/// Group and name together key the column mask in the preference store.
		/// </summary>
		private const string wiringReportColumnsOptionPreferenceGroup = "ShowColumnsOptionsInWiringReport";
		private const string wiringReportColumnsOptionPreferenceName = "ShowWiringReportColumnsOptions";

		/// <summary>
		/// Key for the cover-page option bits, read and written on every access.
		/// </summary>
		private const string printCoverPagePreferenceGroup = "PrintCoverPageUserOptions";
		private const string printCoverPagePreferenceName = "PrintCoverPageOptions";

		/// <summary>
		///     Implements the <see cref="ICommand" /> interface to define the Update Report Column command
		/// </summary>
		public ICommand UpdateReportColumnCommand { get; private set; }

		#region Properties

		/// <summary>
		/// Assumes at least one processor system exists; it always takes the root area of the first
		/// one.
		/// </summary>
		public AreaModelView RootModelView => ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection[ 0 ].RootAreaModelView;

		/// <summary>
		///     Gets the SelectedColumnOption.
		/// </summary>
		public WiringReportColumnOptions SelectedColumnOption
		{
			get
			{
				return this.selectedColumnOption;
			}

			private set
			{
				// Equal values are ignored, so setting the same mask again neither saves nor
				// publishes.
				if ( this.selectedColumnOption != value )
				{
					this.selectedColumnOption = value;

					// Save for next time
					Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.SetPreferenceValue( wiringReportColumnsOptionPreferenceGroup, wiringReportColumnsOptionPreferenceName, (int)this.selectedColumnOption );

					this.OnPropertyChanged( nameof( this.SelectedColumnOption ) );
					this.PublishReportParamsChanged( ReportType.Wiring );
				}
			}
		}

		/// <summary>
		///     Should the Print Cover Page be included
		/// </summary>
		public Boolean PrintCoverPage
		{
			get
			{
				// Only the Include bit matters here; other bits in the stored value do not affect
				// the result.
				return (this.SelectedPrintCoverPageUserOption & PrintCoverPageUserOptions.Wiring) == PrintCoverPageUserOptions.Wiring;
			}

			set
			{
				// Compares against the stored value, so setting the current state does nothing.
				if ( this.PrintCoverPage != value )
				{
					if ( value )
					{
						// Read-modify-write of the stored option: a stored 0 becomes Include, and
						// any other bits stay as they were.
						this.SelectedPrintCoverPageUserOption |= PrintCoverPageUserOptions.Wiring;
					}
					else
					{
						// Clears only Include, so a stored value of Include plus another bit
						// leaves just that other bit.
						this.SelectedPrintCoverPageUserOption &= ~PrintCoverPageUserOptions.Wiring;
					}

					this.OnPropertyChanged( nameof( this.PrintCoverPage ) );
					this.PublishReportParamsChanged( ReportType.Wiring );
				}
			}
		}

		/// <summary>
		///     Helper for Preview Cover Page Checkbox
		/// </summary>
		private PrintCoverPageUserOptions SelectedPrintCoverPageUserOption
		{
			get
			{
				// Cast from the stored int with no caching, so a change made elsewhere is seen on
				// the next read.
				return (PrintCoverPageUserOptions)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue( printCoverPagePreferenceGroup, printCoverPagePreferenceName );
			}

			set
			{
				// Save for next time
				Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.SetPreferenceValue( printCoverPagePreferenceGroup, printCoverPagePreferenceName, (int)value );
			}
		}

		#endregion

		#region Public Methods and Operators

		/// <summary>
		///     Initializes the view model.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// The saved column mask is loaded after the parameter type is set. It goes straight
			// into the backing field, bypassing the setter, so nothing is saved or published at
			// start-up.
			this.ParametersReportType = ReportType.Wiring;

			// Load the last option used
            this.selectedColumnOption = (WiringReportColumnOptions)Singleton<DomainObjects.Preferences.PreferenceManager>.Instance.GetPreferenceValue( wiringReportColumnsOptionPreferenceGroup, wiringReportColumnsOptionPreferenceName );
		}

		#endregion

		#region Methods

		/// <summary>
		///     Configures the class for commands in this ViewModel.
		/// </summary>
		protected override void ConfigureCommands()
		{
			// The command passes its string parameter, a column option name, to
			// UpdateReportColumn.
			base.ConfigureCommands();

			// Create Command
			this.UpdateReportColumnCommand = new DelegateCommand<string>(this.UpdateReportColumn);
		}

		/// <summary>
		///     Updates the selected report column options based on the incoming parameter.
		/// </summary>
		/// <param name="parameter">column option to update the selected options with</param>
		private void UpdateReportColumn( string parameter )
		{
			// Convert a string column name (parameter) to the WiringReportColumnOptions value it corresponds to
			var parameterColumnOption = (WiringReportColumnOptions)Enum.Parse( typeof( WiringReportColumnOptions ), parameter );

			// Check whether the associated parameter column option is checked.
			if ( (this.SelectedColumnOption & parameterColumnOption) == WiringReportColumnOptions.None )
			{
				// It's not checked so it'll turn on. 
				// Add it to the selected columns
				this.SelectedColumnOption |= parameterColumnOption;
			}
			else
			{
				// It's checked so it'll turn off.
				// Remove it from the selected columns
				this.SelectedColumnOption &= ~parameterColumnOption;
			}

			// A toggle changes the mask unless the parsed flag is None, so the setter has normally
			// published already and this call publishes a second time.
			this.PublishReportParamsChanged( ReportType.Wiring );
		}

		// Override to set bool IsReportRefreshRequired of Wiring Report instance
		protected override void PublishReportPrintPageNumbersChanged()
		{
			// Assumes a wiring option exists among all options; it is flagged for refresh before
			// the base publishes the event.
			ReportOption.GetAllOptions( false ).Where( report => report.ReportType == ReportType.Wiring ).FirstOrDefault().IsReportRefreshRequired = true;
			// Call base to send event
			base.PublishReportPrintPageNumbersChanged();
		}
		
		#endregion
	}
}
