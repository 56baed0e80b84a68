/*
 * Wraps a read-only observable collection of TemplateAssignment domain objects as
 * TemplateAssignmentModelViews for an owning model view. The single constructor forwards both
 * arguments to ModelViewCollectionBase. With no override present, the base class alone decides how
 * assignment views are built.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using static Belridor.Gulliver.ModelViews.DomainObjectModelViewBase;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// A TemplateAssignmentModelViewCollection is a collection of TemplateAssignmentModelViews
/// </summary>
[BelridorLoggingAttribute]
public class TemplateAssignmentModelViewCollection : ModelViewCollectionBase<TemplateAssignment, TemplateAssignmentModelView>
{
    #region Constructor

    /// <summary>
    /// Constructor - Constructs a new collection.
    /// </summary>
    /// <param name="templateAssignmentCollection">The templateAssignmentCollection</param>
    /// <param name="ownerModelView">The owner modelView</param>
    public TemplateAssignmentModelViewCollection(BelridorObservableReadOnlyCollection<TemplateAssignment> templateAssignmentCollection, DomainObjectModelViewBase ownerModelView)
        : base (templateAssignmentCollection, ownerModelView) 
    {
    }
     #endregion
    #region Logging
    
    /// <summary>
    /// Logger for this class, obtained from BelridorLogging whenever the property is evaluated.
    /// </summary>
    private static ILogger<TemplateAssignmentModelViewCollection> Log => BelridorLogging<TemplateAssignmentModelViewCollection>.Log;
   #endregion Logging
}
