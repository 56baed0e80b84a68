/*
 * Numbers spelled out from None to Thirty; each member's value equals its number, so Twelve is 12
 * and None is 0.
 */
namespace Belridor.Gulliver.ModelViews
{
	public enum ComponentNumbers
	{
		None,
		One,
		Two,
		Three,
		Four,
		Five,
		Six,
		Seven,
		Eight,
		Nine,
		Ten,
		Eleven,
		Twelve,
		Thirteen,
		Fourteen,
		Fifteen,
		Sixteen,
		Seventeen,
		Eighteen,
		Nineteen,
		Twenty,
		TwentyOne,
		TwentyTwo,
		TwentyThree,
		TwentyFour,
		TwentyFive,
		TwentySix,
		TwentySeven,
		TwentyEight,
		TwentyNine,
		Thirty
	}
}
