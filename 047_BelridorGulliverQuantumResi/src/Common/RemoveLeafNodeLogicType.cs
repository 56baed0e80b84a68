/*
 * Selects the leaf-node removal logic: default, link assignment, or canvas floor.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum RemoveLeafNodeLogicType
    {
        Default,
        LinkAssignment,
        CanvasFloor
    }
}
