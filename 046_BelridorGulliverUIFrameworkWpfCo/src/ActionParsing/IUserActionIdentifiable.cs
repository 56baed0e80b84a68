/*
 * Implemented by commands or data contexts that name their own action.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public interface IUserActionIdentifiable
	{
		string GetActionIdentifier();
	}
}
