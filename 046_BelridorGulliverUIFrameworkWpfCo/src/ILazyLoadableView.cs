/*
 * A view created lazily, where initialization belongs in a ViewLoaded handler rather than in the
 * constructor.
 */
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface ILazyLoadableView : IView
	{
		/// <summary>
		/// Raised when the view is loaded by a IViewCreator strategy.  At this point, you can initialize the view.
		/// </summary>
		event System.EventHandler<ViewLoadedEventArg> ViewLoaded;
	}

}
