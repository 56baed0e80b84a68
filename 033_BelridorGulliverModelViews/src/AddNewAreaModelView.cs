/*
 * Placeholder entry for adding a new area: it reports no object type, stays in view mode and
 * initializes itself on creation.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews;

public class AddNewAreaModelView : ModelViewBase
{
    public ProcessorModelView ProcessorModelView { get; set; }

    public new ObjectType ObjectType { get; }

    public AddNewAreaModelView()
    {
        ObjectType = ObjectType.NoObject;
        Mode = ModelViewModes.View;
        InitializeMyself();
    }
}
