namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// This interface allows us to specify if a view wants to specify its own visual command source or not.
	/// </summary>
	public interface IViewCommandSource
	{
		/// <summary>
		/// This is the view command manager for the view command source to handle editing.
		/// </summary>
		ViewCommandManager ViewCommandManager { get; }
	}
}
