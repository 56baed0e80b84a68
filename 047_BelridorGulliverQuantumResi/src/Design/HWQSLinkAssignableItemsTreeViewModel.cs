/*
 * The HWQS variant of the shared link-assignable tree, which the HWQS and RadioRA 3 application contexts register over
 * LinkAssignableItemsTreeViewModel: the first commit gives it nothing of its own, so it is the shared tree, made as the
 * Quantum variant is made (no work sequencer handed in).
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public class HWQSLinkAssignableItemsTreeViewModel : LinkAssignableItemsTreeViewModel
    {
        public HWQSLinkAssignableItemsTreeViewModel() : base(null)
        {
        }
    }
}
