/*
 * Target type for a binding conversion: Unknown by default, or String.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public enum BindingTargetType
    {
        Unknown,
        String
    }
}
