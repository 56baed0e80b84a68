/*
 * Exposes a scene template's shade level for editing and its scene number for reading, both passed
 * straight through to the SceneTemplate domain object.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews;

public class SceneTemplateModelView : DomainObjectModelViewBase, IParentModelViewType<SceneControllerModelView, SceneController>
{

    /// <summary>
    /// The cast throws if the wrapped object is not a SceneTemplate.
    /// </summary>
    internal SceneTemplate SceneTemplate { get { return (SceneTemplate)DomainObject; } }

    /// <summary>
    /// Gets or sets the shade level which specifies the openness of shades in scene. 
    /// </summary>
    public double ShadeLevel { get { return SceneTemplate.ShadeLevel; } set { SceneTemplate.ShadeLevel = value; } }


    /// <summary>
    ///  Gets the scene number.
    /// </summary>
    public uint Number { get => SceneTemplate.Number; }

   
    
}
