/*
 * Records when an object was last updated and the Guid of the updater.
 */
using System;

namespace Belridor.Gulliver.DomainObjects
{
    public interface IActivationState 
    {
        DateTime UpdateTimestamp { get; set; }
        Guid UpdaterGUID { get; set; }
    }

}
