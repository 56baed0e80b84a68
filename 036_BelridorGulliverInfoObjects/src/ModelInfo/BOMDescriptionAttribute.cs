/*
 * Attribute naming the string key for a bill-of-materials description, given either as a numeric
 * ID or as a string key.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// An attribute that identifies the string key to use when getting the UI display string.
	/// </summary>
	[AttributeUsage( AttributeTargets.All, Inherited = true, AllowMultiple = false )]
	public class BOMDescriptionAttribute : I18NInformationAttributeBase
	{
		#region Construction and Finalization

		private BOMDescriptionAttribute( I18NStringKey stringKey )
			: base( stringKey )
		{ }

		/// <summary>
		/// Both public constructors cast their argument to I18NStringKey and pass through the
		/// private one, so the base class only ever receives a key.
		/// </summary>
		public BOMDescriptionAttribute( int stringId )
			: this( (I18NStringKey)stringId )
		{ }

		public BOMDescriptionAttribute( string stringKey )
			: this( (I18NStringKey)stringKey )
		{ }

		#endregion
	}
}
