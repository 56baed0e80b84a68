/*
 * Empty marker attribute, allowed once on a property or field, carrying no data.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.Services
{
    using Infrastructure.Utilities;

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ValidateAttribute : Attribute
    {
    }
}
