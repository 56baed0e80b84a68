/*
 * Application hook naming an action from view model and data context.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public interface IUserActionIdentifier
	{
		string GetActionIdentifier(ViewModelBase viewModel, object dataContext);
	}
}
