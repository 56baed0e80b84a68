/*
 * Supplies theme resources to its caller as a list of strings.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.QuantumResi
{
    public interface IThemeResources
    {
        List<string> GetResources();
    }
}
