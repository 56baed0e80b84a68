/*
 * Defines the fixed set of main work tabs as a type-safe enumeration. Each instance names the UI
 * region that hosts its content and has an optional tag and a visibility flag that raises
 * property-change notifications. Lookups by ordinal or name, and the full list, are delegated to
 * the TypeSafeEnum helpers. Localized display names come from I18NName, and product-type limits
 * come from ValidProductTypes.
 */
using System.Linq;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main
{
	public class ApplicationMainTab : NotifiableTypeSafeEnum
	{
		/// <summary>
		/// Every tab starts visible.
		/// </summary>
		private bool isVisible = true;

		private ApplicationMainTab( string regionName )
		{
			this.Region = regionName;
		}

		private ApplicationMainTab( string regionName, string tag )
			: this( regionName )
		{
			this.Tag = tag;
		}

		public string Tag { get; private set; }

		public string Region { get; private set; }

		/// <summary>
		/// Builds a new array on every read.
		/// </summary>
		public static ApplicationMainTab [] Values { get { return TypeSafeEnum.GetValues<ApplicationMainTab>( ).ToArray( ); } }

		/// <summary>
		/// Notifies on every set, including when the value does not change.
		/// </summary>
		public bool IsVisible
		{
			get { return this.isVisible; }
			set
			{
				this.isVisible = value;
				this.OnPropertyChanged("IsVisible");
			}
		}

		public static ApplicationMainTab FromOrdinal( int ordinal )
		{
			return FromOrdinal<ApplicationMainTab>( ordinal );
		}

		public static ApplicationMainTab FromName( string name )
		{
			return FromName<ApplicationMainTab>( name );
		}

		/// <summary>
		/// Design carries no ValidProductTypes attribute, unlike the other four tabs.
		/// </summary>
		[I18NName( I18NStringKey.MainTab_DesignName )]
		public static readonly ApplicationMainTab Design = new ApplicationMainTab( "DesignRegion" );

		[I18NName( I18NStringKey.MainTab_ProgramName )]
		[ValidProductTypes( ProductTypes = new[] { ProductType.QuantumResi, ProductType.QSNWResi, ProductType.QSIPSResi, ProductType.QsGigalink } )]
		public static readonly ApplicationMainTab Program = new ApplicationMainTab( "ProgrammingRegion" );

		[I18NName( I18NStringKey.MainTab_ActivateName )]
		[ValidProductTypes( ProductTypes = new[] { ProductType.QuantumResi, ProductType.QSNWResi, ProductType.QSIPSResi, ProductType.QsGigalink } )]
		public static readonly ApplicationMainTab Activate = new ApplicationMainTab( "ActivateRegion" );

		[I18NName( I18NStringKey.MainTab_TransferName )]
		[ValidProductTypes( ProductTypes = new[] { ProductType.QuantumResi, ProductType.QSNWResi, ProductType.QSIPSResi, ProductType.QsGigalink } )]
		public static readonly ApplicationMainTab Transfer = new ApplicationMainTab( "TransferRegion" );


		/// <summary>
		/// Diagnostics alone has a tag. It is a localized string looked up once during static
		/// initialization rather than on each read.
		/// </summary>
		[I18NName( I18NStringKey.MainTab_DiagnosticsName )]
		[ValidProductTypes( ProductTypes = new[] { ProductType.QSIPSResi, ProductType.QuantumResi, ProductType.QSNWResi, ProductType.QsGigalink } )]
		public static readonly ApplicationMainTab Diagnostics = new ApplicationMainTab("DiagnosticsRegion",
			TypeSafeEnum.languageManager.GetString( I18NStringKey.MainTab_Tag_Diagnostics ) );
	}
}
