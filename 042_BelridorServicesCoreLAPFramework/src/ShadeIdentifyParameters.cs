/*
 * Identify timeout, held as a string and passed through unchanged.
 */
using System;
using Newtonsoft.Json;

namespace Belridor.Services.Core.LAPFramework
{
    public class ShadeIdentifyParameters
    {
        public String TimeOutDuration { get; set; }
    }
}
