/*
 * Presents SecuredAccessTemplateSetting domain objects as SecuredAccessTemplateSettingModelViews
 * under an owning model view. The constructor takes the domain collection, whatever its parameter
 * is called, and forwards it with the owner to ModelViewCollectionBase. Since no override is
 * declared, creation and tracking of the setting views follow the base class alone.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// SecuredAccessTemplateSettingModelViewCollection
/// </summary>
[BelridorLoggingAttribute]
public class SecuredAccessTemplateSettingModelViewCollection : ModelViewCollectionBase<SecuredAccessTemplateSetting, SecuredAccessTemplateSettingModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="securedAccessTemplateSettingModelViewCollection"> The list of secured access template setting.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public SecuredAccessTemplateSettingModelViewCollection(BelridorObservableReadOnlyCollection<SecuredAccessTemplateSetting> securedAccessTemplateSettingModelViewCollection, DomainObjectModelViewBase ownerModelView)
        : base (securedAccessTemplateSettingModelViewCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, taken from BelridorLogging each time the property is read rather than
    /// kept in a field.
    /// </summary>
    private static ILogger<SecuredAccessTemplateSettingModelViewCollection> Log => BelridorLogging<SecuredAccessTemplateSettingModelViewCollection>.Log;
   #endregion Logging
}
