/*
 * Supplies the rectangles of all words flagged as spelling errors.
 */
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	interface ISpellErrorWordPositionSource
	{
		IEnumerable<Rect> GetAllErrorWordPositions();

	}
}
