/*
 * Holds settable callbacks for exceptions, debug text and ordinary log lines.
 */
using System;

namespace Belridor.PCDesigner.OnPremSupport
{
    public interface IOnPremSupportLogger
    {
        Action<string, Exception> OnException { get; set; }
        Action<string> OnDebug { get; set; }
        Action<string> Log { get; set; }
    }
}
