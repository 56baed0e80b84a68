/*
 * Object reachable by reference whose Ping always returns true, so a remote caller can use it to
 * check reachability.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.ClientServerFramework
{
    public class Pinger : MarshalByRefObject, IPingable
    {
        public bool Ping()
        {
            return true;
        }
    }
}
