/*
 * Gives a touchscreen function group's load-control entry a display name, taken from the parent
 * group's function group type.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.ModelViews;

/// <summary>
/// To create a model View for dynamic Keypad Load Control
/// </summary>
public class DynamicKeypadLoadControlModelView : ModelViewBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DynamicKeypadLoadControlModelView"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    public DynamicKeypadLoadControlModelView(TouchscreenFunctionGroupModelView parent)
    {
        this.InitializeMyself();
        // Name reads through this parent on every access, so a null parent makes Name throw.
        this.ParentModelView = parent;
    }

    /// <summary>
    /// Gets the parent model view.
    /// </summary>
    public TouchscreenFunctionGroupModelView ParentModelView { get; private set; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name => this.ParentModelView.FunctionGroupType.GetValueString();
}
