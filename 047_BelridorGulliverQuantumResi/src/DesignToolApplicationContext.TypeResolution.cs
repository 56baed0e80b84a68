/*
 * Resolves any requested type through the application's dependency container instead of
 * constructing it directly.
 */
using Unity;
using System;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi
{
    internal partial class DesignToolApplicationContext : ApplicationContext
    {
        public override object Resolve(Type type)
        {
            return Container.Resolve(type);
        }
    }
}
