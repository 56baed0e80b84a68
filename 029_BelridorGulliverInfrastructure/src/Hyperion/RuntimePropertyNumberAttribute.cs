/*
 * Attribute that tags a code element with either a runtime property number or a configuration
 * property number.
 */
using System;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class RuntimePropertyNumberAttribute : Attribute
    {
        /// <summary>
        /// Both constructors store into this one Enum field, so readers of RuntimeProperty must
        /// check the enum's actual type to tell the two kinds apart.
        /// </summary>
        private Enum runtimeProperty;
        public Enum RuntimeProperty { get { return runtimeProperty; } }

        public RuntimePropertyNumberAttribute(RuntimePropertyNumberEnum runtimeProperty)
        {
            this.runtimeProperty = runtimeProperty;
        }

        public RuntimePropertyNumberAttribute(ConfigurationPropertyNumberEnum runtimeProperty)
        {
            this.runtimeProperty = runtimeProperty;
        }
    }
}
