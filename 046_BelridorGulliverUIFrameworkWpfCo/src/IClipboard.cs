/*
 * Application clipboard keyed by UIContext; SetData accepts any number of objects, which are read
 * back through ClipboardData.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IClipboard
	{
		void SetData(UIContext uiContext, params object[] objectsToSet);
		void ClearClipboard();
		IList<object> ClipboardData { get; }
	}
}
