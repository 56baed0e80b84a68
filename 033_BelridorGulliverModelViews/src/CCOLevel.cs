/*
 * Output level choices; the Description of Close is "Closed", not its member name.
 */
using System.ComponentModel;

namespace Belridor.Gulliver.ModelViews
{
	public enum CCOLevel
	{
		[Description("Unaffected")]
		Unaffected,

		[Description("Open")]
		Open,

		[Description("Closed")]
		Close
	}
}
