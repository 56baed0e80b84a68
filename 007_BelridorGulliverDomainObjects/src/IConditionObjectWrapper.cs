/*
 * Lets wrappers nest: each returns its child wrappers of the same interface.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IConditionObjectWrapper
    {
        List<IConditionObjectWrapper> GetItems();
    }
}
