/*
 * Identify timeout for switch-leg controllers, kept as a string.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class IdentifyParameters
    {
        public String TimeOutDuration { get; set; }
    }
}
