/*
 * Presents the base view model's domain object as an area-scene template and passes reads of
 * assignable objects and controlled areas straight through to it, so this view model keeps no
 * state of its own.
 */
namespace Belridor.Gulliver.ModelViews
{
    using System.Collections.ObjectModel;
    using Belridor.Gulliver.DomainObjects;
    using Infrastructure;
    using Belridor.Gulliver.InfoObjects;

    public class AreaSceneButtonGroupTemplateModelView : ButtonGroupTemplateModelView, IParentModelViewType<ButtonGroupTemplateModelView, ButtonGroupTemplate>
    {

        /// <summary>
        /// The cast throws InvalidCastException whenever DomainObject is not an
        /// AreaSceneButtonGroupTemplate.
        /// </summary>
        internal AreaSceneButtonGroupTemplate AreaSceneButtonGroupTemplate => (AreaSceneButtonGroupTemplate)DomainObject;
        public ReadOnlyCollection<IAssignableObject> AssignableObjects => AreaSceneButtonGroupTemplate.AssignableObjects;

        /// <summary>
        /// Gets or sets the areas to control.
        /// </summary>
        /// <value>The areas to control.</value>
        public AreaSceneButtonGroupTemplateAreasToControl AreasToControl
        {
            get => AreaSceneButtonGroupTemplate.AreasToControl;
            set
            {
                if (value != AreaSceneButtonGroupTemplate.AreasToControl)
                {
                    // nameof makes the passed name follow this property, so renaming it also
                    // changes the name the template receives.
                    AreaSceneButtonGroupTemplate.SetProperty(nameof(AreasToControl), value);
                }
            }
        }
    }
}
