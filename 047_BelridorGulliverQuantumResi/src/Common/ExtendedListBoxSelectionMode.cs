/*
 * Chooses whether list box selection happens on mouse down or mouse up.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public enum ExtendedListBoxSelectionMode
    {
        MouseDown = 0,
        MouseUp = 1,
    }
}
