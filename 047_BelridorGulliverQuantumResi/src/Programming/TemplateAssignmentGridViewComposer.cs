/*
 * Pairs TemplateAssignmentGridViewModel with TemplateAssignmentGridView; the view model comes in
 * through the constructor and is handed to the base composer.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class TemplateAssignmentGridViewComposer : ViewComposer<TemplateAssignmentGridViewModel, TemplateAssignmentGridView>
    {
        public TemplateAssignmentGridViewComposer(TemplateAssignmentGridViewModel templateAssignmentGridViewModel) : base(templateAssignmentGridViewModel)
        {
        }
    }
}
