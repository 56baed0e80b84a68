/*
 * Pairs TemplateAssignmentTreeViewModel with TemplateAssignmentTreeView through ViewComposer and
 * adds nothing beyond the base constructor call.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentTreeViewComposer : ViewComposer<TemplateAssignmentTreeViewModel, TemplateAssignmentTreeView>
    {
        #region constructor
        public TemplateAssignmentTreeViewComposer(TemplateAssignmentTreeViewModel templateAssignmentTreeViewModel)
            : base(templateAssignmentTreeViewModel)
        {
        }
        #endregion constructor
    }
}
