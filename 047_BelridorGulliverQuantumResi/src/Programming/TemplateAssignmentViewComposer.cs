/*
 * Builds the template assignment screen by giving TemplateAssignmentView the
 * TemplateAssignmentViewModel and placing the grid and tree child composers into the
 * TemplateAssignmentGridRegion and TemplateAssignmentTreeRegion regions.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentViewComposer : CompositeViewComposer<TemplateAssignmentView>
    {
        public TemplateAssignmentViewComposer(TemplateAssignmentViewModel templateAssignmentViewModel,
            TemplateAssignmentGridViewComposer templateAssignmentGridViewComposer,
            TemplateAssignmentTreeViewComposer templateAssignmentTreeViewComposer) : base(templateAssignmentViewModel)
        {
            AddViewComposerToRegion("TemplateAssignmentGridRegion", templateAssignmentGridViewComposer);
            AddViewComposerToRegion("TemplateAssignmentTreeRegion", templateAssignmentTreeViewComposer);

            // Each child composer is given the view name it is known by.
            templateAssignmentTreeViewComposer.ViewName = "TemplateAssignmentTreeView";
            templateAssignmentGridViewComposer.ViewName = "TemplateAssignmentGridView";
        }
    }
}
