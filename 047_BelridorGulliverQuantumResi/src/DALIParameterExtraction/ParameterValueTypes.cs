/*
 * How a parameter value is typed; String is 1, Hexadecimal is 2, and zero is unnamed.
 */
using System;

namespace Belridor.Gulliver.QuantumResi.DALIParameterExtraction
{
    public enum ParameterValueTypes
    {
        String = 1,
        Hexadecimal
    }
}
