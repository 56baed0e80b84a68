/*
 * Presents a template assignment belonging to a button group template, exposing the object it
 * refers to as a read-only IAssignableObject taken straight from the domain object.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.ModelViews
{
    public class TemplateAssignmentModelView : DomainObjectModelViewBase, IParentModelViewType<ButtonGroupTemplateModelView, ButtonGroupTemplate>
    {
        internal TemplateAssignment TemplateAssignment
        {
            get
            {
                return (TemplateAssignment)this.DomainObject;
            }
        }

        public IAssignableObject AssignableObject
        {
            get
            {
                return this.TemplateAssignment.AssignableObject;
            }
        }
    }
}
