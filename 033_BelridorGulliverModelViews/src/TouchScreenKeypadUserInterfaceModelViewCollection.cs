/*
 * Builds the model view for each touchscreen keypad user interface in a collection owned by
 * another model view. The audio subtype is tested first because the second test matches every
 * non-null item of the collection's element type. A null item passes neither test and yields null.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class TouchScreenKeypadUserInterfaceModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<TouchscreenKeypadUserInterface, TouchscreenKeypadUserInterfaceModelView>
{
    public TouchScreenKeypadUserInterfaceModelViewCollection(BelridorObservableReadOnlyCollection<TouchscreenKeypadUserInterface> touchscreenKeypadUserInterfaceCollection, DomainObjectModelViewBase ownerModelView) 
        : base(touchscreenKeypadUserInterfaceCollection, ownerModelView)
    {
    }

    protected override TouchscreenKeypadUserInterfaceModelView InstantiateModelView(TouchscreenKeypadUserInterface domainObject)
    {
        TouchscreenKeypadUserInterfaceModelView zModelView = null;

        if (domainObject is TouchscreenAudioKeypadUserInterface)
        {
            zModelView = GetModelView<TouchscreenAudioKeypadUserInterfaceModelView>(domainObject);
        }
        else if (domainObject is TouchscreenKeypadUserInterface)
        {
            zModelView = GetModelView<TouchscreenKeypadUserInterfaceModelView>(domainObject);
        }
        return zModelView;
    }
}
