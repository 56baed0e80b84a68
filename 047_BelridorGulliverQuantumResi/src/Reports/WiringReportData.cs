/*
 * Wraps one row of the wiring report data table and exposes its columns as typed or display-ready
 * values for binding. Every property reads the row on demand, so nothing is cached and later edits
 * to the row show up on the next read. Most text values come from ToString on the cell, which
 * gives an empty string for DBNull, while Voltage and FeedType read through Field<string>, which
 * yields null for DBNull. IsSpecGradePanel casts the cell to bool, so a DBNull there throws.
 * MaxInput appends the localized amps abbreviation to the raw value, and Feed shows the phase
 * instead of the Feed column for single feeds.
 */
namespace Belridor.Gulliver.QuantumResi.Reports
{
	using System;
	using System.Data;

	using Belridor.Gulliver.InfoObjects.ModelInfo;
	using Belridor.Gulliver.Infrastructure.I18N;

	/// <summary>
	///     Represents a single data row in the <see cref="WiringReportDataTable" />.
	/// </summary>
	public class WiringReportData
	{
		/// <summary>
		///     The report data row.
		/// </summary>
		private readonly DataRow reportDataRow;

		/// <summary>
		///     Initializes a new instance of the <see cref="WiringReportData" /> class.
		/// </summary>
		/// <param name="rowItem">
		///     The <see cref="DataRow" /> this object is representing.
		/// </param>
		public WiringReportData( DataRow rowItem )
		{
			// The row is kept by reference and never null-checked; a null row makes every property
			// throw.
			this.reportDataRow = rowItem;
		}

		/// <summary>
		///     Gets the Enclosure's Full Name.
		/// </summary>
		public string EnclosureFullName => this.reportDataRow[ "PanelFullPath" ].ToString() ?? string.Empty;

		/// <summary>
		///     Gets the <see cref="PowerEnclosureModel" />'s Model Number.
		/// </summary>
		public string PanelModelNumber => this.reportDataRow[ "ModelNumber" ].ToString() ?? string.Empty;

		/// <summary>
		/// Unboxes the cell directly, so the column must hold a PNLKits value; DBNull or another
		/// type throws.
		/// </summary>
		public ModelAppearanceType.PNLKits ModelAppearance => (ModelAppearanceType.PNLKits)this.reportDataRow[ "ModelAppearance" ];

		/// <summary>
		///     Gets the <see cref="PowerEnclosureModel" />'s interface address.
		/// </summary>
		public string InterfaceAddress => this.reportDataRow[ "InterfaceAddress" ].ToString() ?? string.Empty;

		/// <summary>
		///     Gets the the Assignment (Assigned Linked Path) path, or ComponentTemplates for the Device.
		/// </summary>
		public string Assignment => this.reportDataRow[ "AssociatedLinkPath" ].ToString() ?? string.Empty;

		/// <summary>
		///     Total wattage for devices within the given panel
		/// </summary>
		public string TotalPanelWattage => this.reportDataRow[ "Wattage" ].ToString() ?? string.Empty;

		/// <summary>
		///     Whether or not this is a SPEC Grade Panel. If so, the UI will apply additional needed formatting.
		/// </summary>
		public bool IsSpecGradePanel => (bool)this.reportDataRow[ "IsSpecGradePanel" ];

		/// <summary>
		///     Gets this ReportData's max input.
		/// </summary>
		public string MaxInput => this.reportDataRow[ "MaxInput" ].ToString() + VisualIdManager.GetManager().GetI18NManager().GetString( I18NStringKey.AmpsShortForm );

		/// <summary>
		///     Gets this ReportData's voltage.
		/// </summary>
		public string Voltage => this.reportDataRow.Field<string>( "Voltage" ) ?? string.Empty;

		/// <summary>
		///     Gets this ReportData's minimum AIC listed on a circuit breaker panel that regulates this enclosure's circuit.
		/// </summary>
		public string MinAIC => this.reportDataRow[ "MinAIC" ].ToString() ?? string.Empty;

		/// <summary>
		///     Gets the Breaker Size for this ReportData based on the <see cref="PowerEnclosureModel" /> Ampacity, and
		///     Ampacity Factor. Supports rounding to nearest valid breaker size.
		/// </summary>
		public string BreakerSize => this.reportDataRow[ "BreakerSize" ].ToString() ?? string.Empty;

		/// <summary>
		///     Gets the main number of amps for this data result.
		/// </summary>
		public string MaxLoadCircuit => this.reportDataRow[ "MaxLoad/Circuit" ].ToString() ?? string.Empty;

		/// <summary>
		///     Gets this LwrdElectricalReportData's phase.
		/// </summary>
		public string Phase => BelridorEnum.GetValueString( this.FeedType );

		/// <summary>
		///     Gets the type of feed.
		/// </summary>
		public PowerPanelFeedType FeedType => Enum.Parse<PowerPanelFeedType>( this.reportDataRow.Field<string>( "FeedType" ) ?? string.Empty );

		/// <summary>
		///     Gets this LwrdElectricalReportData's feed.
		/// </summary>
		public string Feed
		{
			get
			{
				// TryParse returns false for a null or unknown FeedType, so such rows fall through
				// to the Feed column instead of throwing. The FeedType property behaves
				// differently, because Enum.Parse of an empty string throws.
				if ( Enum.TryParse( this.reportDataRow.Field<string>( "FeedType" ), out PowerPanelFeedType feedType ) && feedType == PowerPanelFeedType.Single )
				{
					return this.Phase;
				}

				// Used for every feed type except a successfully parsed Single.
				return this.reportDataRow[ "Feed" ].ToString() ?? string.Empty;
			}
		}

		/// <summary>
		///     Gets this LwrdElectricalReportData's feeder.
		/// </summary>
		public string Feeder => this.reportDataRow[ "Feeder" ].ToString() ?? string.Empty;
	}
}
