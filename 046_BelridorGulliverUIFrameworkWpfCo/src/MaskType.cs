/*
 * Chooses how masked input is matched; NotSpecified is the zero default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public enum MaskType
	{
		NotSpecified,
		Any,       //matches any string
		Integer,   //matches integer
		Decimal,   //matches a decimal number
		Regex,     //given a regular expression for the mask
		RegexTrimmed //given a regular expression for the mask and trim the matched text from input
	}
}
