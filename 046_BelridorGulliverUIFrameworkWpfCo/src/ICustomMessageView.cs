namespace Belridor.Gulliver.UIFramework.WpfCore
{
	/// <summary>
	/// The CustomMessageView is designed to support FirstRun dialogs in the Lighting Designer with localized content.
	/// </summary>
	public interface ICustomMessageView : IView
	{
		/// <summary>
		/// Initializes the dialog with view model specific content.
		/// </summary>
		/// <param name="message">Content of the dialog.</param>
		void OnInitialize(string message);
	}
}
