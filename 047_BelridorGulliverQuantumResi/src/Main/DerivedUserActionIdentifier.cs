/*
 * Builds action identifiers for four known data context types, as text joining the view model's
 * full type name, a kind label and a value. It returns null for any other data context.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.ActionParsing;

namespace Belridor.Gulliver.QuantumResi.Main;

public class DerivedUserActionIdentifier : IUserActionIdentifier
{
    /// <summary>
    /// nameof yields the constant's own name, so these hold "ModelNumber" and "Tab".
    /// </summary>
    private const string ModelNumber = nameof(ModelNumber);
    private const string Tab = nameof(Tab);
    
    public string GetActionIdentifier(ViewModelBase viewModel, object dataContext)
    {
        #region ViewModel Specific Identifier
        if (dataContext is FamilyCategoryInfoModelView familyCategoryInfoModelView)
        {
            return FormString(viewModel, ModelNumber, familyCategoryInfoModelView.ModelNumber);
        }
        
        if (dataContext is FamilyCategoryPlaceholderModelView familyCategoryPlaceholderModelView)
        {
            return FormString(viewModel, ModelNumber, familyCategoryPlaceholderModelView.ModelNumber);
        }

        if (dataContext is TabNotificationInfo tabNotificationInfo)
        {
            return FormString(viewModel, Tab, tabNotificationInfo.TabDesignAction.ToString());
        }

        if (dataContext is ApplicationMainTab applicationMainTab)
        {
            return FormString(viewModel, Tab, applicationMainTab.ToString());
        }
        
        #endregion

        return null;
    }
    
    private string FormString(ViewModelBase viewModel, string innerPart, string identifierPart)
    {
        // For a view model of type A.B, with innerPart "Tab" and identifierPart "Home", this
        // returns "A.B:Tab:Home". An empty innerPart drops its segment and colon, giving
        // "A.B:Home".
        return viewModel.GetType().ToString() + (!string.IsNullOrEmpty(innerPart) ? ":" + innerPart : "") + ":" + identifierPart;
    }
}
