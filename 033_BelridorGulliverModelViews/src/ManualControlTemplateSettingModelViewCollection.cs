/*
 * Presents ManualControlTemplateSetting domain objects as ManualControlTemplateSettingModelViews
 * under an owning model view. The single constructor passes the domain collection and the owner to
 * ModelViewCollectionBase and adds no logic of its own. Item views come from the base class's
 * default factory, because nothing is overridden.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// ManualControlTemplateSettingModelViewCollection
/// </summary>
[BelridorLoggingAttribute]
public class ManualControlTemplateSettingModelViewCollection : ModelViewCollectionBase<ManualControlTemplateSetting, ManualControlTemplateSettingModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="manualControlTemplateSettingCollection"> The list of manual control template setting.</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public ManualControlTemplateSettingModelViewCollection(BelridorObservableReadOnlyCollection<ManualControlTemplateSetting> manualControlTemplateSettingCollection, DomainObjectModelViewBase ownerModelView)
        : base (manualControlTemplateSettingCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class; reading the property goes back to BelridorLogging for it each time,
    /// under this type's category.
    /// </summary>
    private static ILogger<ManualControlTemplateSettingModelViewCollection> Log => BelridorLogging<ManualControlTemplateSettingModelViewCollection>.Log;
   #endregion Logging
}
