/*
 * Gives the view a ZoneButtonGroupTemplate. Assignable objects are read through the object's
 * ButtonGroupTemplate type, and ZonesToControl is read directly but written through SetProperty.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.ModelViews
{
    public class ZoneButtonGroupTemplateModelView : ButtonGroupTemplateModelView, IParentModelViewType<ButtonGroupTemplateModelView, ButtonGroupTemplate>
    {
        internal ZoneButtonGroupTemplate ZoneButtonGroupTemplate
        {
            get
            {
                return (ZoneButtonGroupTemplate)DomainObject;
            }
        }
        public ReadOnlyCollection<IAssignableObject> AssignableObjects
        {
            get
            {
                return ((ButtonGroupTemplate)ZoneButtonGroupTemplate).AssignableObjects;
            }
        }
        public TemplateLoadsToControl ZonesToControl
        {
            get
            {
                return ZoneButtonGroupTemplate.ZonesToControl;
            }
            // The property name goes to SetProperty as a string, which the compiler does not check
            // against the domain property.
            set
            {
                ((DomainObjectBase)ZoneButtonGroupTemplate).SetProperty("ZonesToControl", value);
            }
        }
    }
}
