/*
 * Turns any item into a list of ConditionObjectWrapper entries for one ConditionType; the object
 * parameter puts no type limit on the input.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// This interface provides functionality to generate a list of condition wrapper over the
    /// input object
    /// </summary>
    public interface IConditionGenerator
    {
        List<ConditionObjectWrapper> Generate(object item);
        ConditionType ConditionType { get; }
    }
}
