/*
 * Builds a text key naming the action behind a clicked element. It tries four sources in order:
 * the command of the nearest ICommandSource, an IUserActionIdentifiable data context, the
 * application hook set through the static setter, and finally the element's automation id. The
 * first non-empty source wins. In every result, commas are swapped for backticks because commas
 * mark parameters downstream.
 */
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Interfaces;

namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public class ActionSourceIdentifier : IActionSourceIdentifier
	{
		private readonly IVisualTreeHelper visualTreeHelper = new BelridorVisualTreeHelper();
		/// <summary>
		/// This field is static and shared by all instances. It stays null until
		/// SetDerivedUserActionIdentifiable is called, and while null that step is skipped.
		/// </summary>
		private static IUserActionIdentifier derivedUserActionIdentifiable;

		public static void SetDerivedUserActionIdentifiable(IUserActionIdentifier value)
		{
			derivedUserActionIdentifiable = value;
		}

		public string IdentifyActionSource(DependencyObject originalSource)
		{
			if (originalSource == null)
			{
				return "";
			}

			string actionIdentifier = "";

			//Try to get the command source first
			if (visualTreeHelper.FindObject<ICommandSource>(originalSource) is { } commandSource)
			{
				//The Command should be IUserActionIdentifiable. Get that first.
				if (commandSource.Command is IUserActionIdentifiable commandUserActionIdentifiable)
				{
					actionIdentifier = commandUserActionIdentifiable.GetActionIdentifier();
					if (commandSource.CommandParameter != null)
					{
						// The parameter is appended with its ToString. Example: command id "Save"
						// with parameter 3 gives "Save:3", and a parameter "a,b" ends as
						// "Save:a`b".
						actionIdentifier = actionIdentifier + ":" + commandSource.CommandParameter;
					}

					//Comma symbols are special characters that we use to detect parameters
					return actionIdentifier.Replace(',', '`');
				}
			}

			//The nearest ViewModel is needed for a type check.
			var viewModel = visualTreeHelper.FindObject<ViewModelBase>(originalSource, BelridorVisualTreeHelper.DataContextFunc);

			//Try to get an id from the DataContext
			object dataContext = BelridorVisualTreeHelper.DataContextFunc(originalSource);
			// A command source whose command is not IUserActionIdentifiable falls through to the
			// data-context steps below.
			if (dataContext is IUserActionIdentifiable dataContextUserActionIdentifiable)
			{
				// The prefix is the nearest view model's full type name. If no view model is found
				// the prefix is empty, so the key starts with ":".
				actionIdentifier = viewModel?.GetType() + ":" + dataContextUserActionIdentifiable.GetActionIdentifier();
			}
			else
			{
				//Try to get an action identifier from the derived application
				string standardNamingConvention = derivedUserActionIdentifiable?.GetActionIdentifier(viewModel, dataContext);
				if (!string.IsNullOrEmpty(standardNamingConvention))
				{
					actionIdentifier = standardNamingConvention;
				}
				else
				{
					//Try to get an id from the AutomationPeer
					var automationId = visualTreeHelper.GetAutomationId(originalSource);
					if (!string.IsNullOrEmpty(automationId))
					{
						// The same view-model prefix rule applies. If every step finds nothing,
						// the result is the empty string.
						actionIdentifier = viewModel?.GetType() + ":" + automationId;
					}
				}
			}

			//Comma symbols are special characters that we use to detect parameters
			return actionIdentifier.Replace(',', '`');
		}
	}
}
