/*
 * The points of one riser connection line, as WPF Point values.
 */
using System.Collections.Generic;
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public interface IRiserConnectionData
    {
        IEnumerable<Point> Points { get; }
    }
}
