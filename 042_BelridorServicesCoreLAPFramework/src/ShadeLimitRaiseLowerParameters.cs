/*
 * Parameters shared by all four limit-adjust commands: a single free-form action string.
 */
using Newtonsoft.Json;
using System;

namespace Belridor.Services.Core.LAPFramework
{
    public class ShadeLimitRaiseLowerParameters
    {
        public String Action { get; set; }
    }
}
