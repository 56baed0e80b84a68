/*
 * Whether the link-assignment tree only shows a link's devices or lets them be edited.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    public enum LinkEditMode
    {
        View,
        Edit
    }
}
