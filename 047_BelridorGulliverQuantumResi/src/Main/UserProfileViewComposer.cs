/*
 * Pairs UserProfileViewModel with a UserProfileView. The constructor passes the view model to
 * ViewComposer, and CreateView gets the view from the ServiceLocator by type.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Main;

/// <summary>
/// Class used to defines Properties and Methods to create and initialize
/// a View for a ViewModel, as well as to connect the Data except bindings with the View
/// </summary>
public class UserProfileViewComposer : ViewComposer
{
	public UserProfileViewComposer(UserProfileViewModel userProfileViewModel) : base(userProfileViewModel)
	{
	}

	/// <summary>
	/// Creates View using ServiceLocator
	/// </summary>
	protected override IView CreateView()
	{
		return this.ServiceLocator.GetView(typeof(UserProfileView));
	}
}
