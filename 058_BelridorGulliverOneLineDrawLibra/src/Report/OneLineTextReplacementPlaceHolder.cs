/*
 * Pairs a placeholder string and its replacement text with an index. Only the replacement text can
 * change after construction, and since this is a struct, changing a copy leaves the original
 * untouched.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Report
{
	public struct OneLineTextReplacementPlaceHolder
	{
		public readonly int Index;
		public readonly string TextPlaceHolder;
		public string TextToReplace;

		public OneLineTextReplacementPlaceHolder(int index, string textPlaceHolder, string textToReplace)
		{
			Index = index;
			TextPlaceHolder = textPlaceHolder;
			TextToReplace = textToReplace;
		}
	}
}
