/*
 * Wraps a shade-group button-group template for binding, exposing the objects it can be assigned
 * to and which shade groups its buttons control.
 */
using System.Collections.ObjectModel;
using Belridor.Common.DTO;
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class ShadeGroupButtonGroupTemplateModelView : ButtonGroupTemplateModelView, IParentModelViewType<ButtonGroupTemplateModelView, Belridor.Gulliver.DomainObjects.ButtonGroupTemplate>
    {
        #region Properties

        internal ShadeGroupButtonGroupTemplate ShadeGroupButtonGroupTemplate
        {
            get
            {
                return (ShadeGroupButtonGroupTemplate)this.DomainObject;
            }
        }

        public ReadOnlyCollection<IAssignableObject> AssignableObjects
        {
            get
            {
                // The cast to ButtonGroupTemplate makes this read the member as declared on the
                // base type.
                return ((ButtonGroupTemplate)ShadeGroupButtonGroupTemplate).AssignableObjects;
            }
        }

        public TemplateLoadsToControl ShadeGroupsToControl
        {
            get
            {
                return this.ShadeGroupButtonGroupTemplate.ShadeGroupsToControl;
            }
            set
            {
                // Writes through SetProperty by name rather than by direct assignment, so the
                // string must match the property name exactly.
                this.ShadeGroupButtonGroupTemplate.SetProperty("ShadeGroupsToControl", value);
            }
        }
        #endregion
    }
}
