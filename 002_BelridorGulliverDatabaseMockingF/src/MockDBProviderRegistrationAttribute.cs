/*
 * Marker attribute with no data that can be placed only on methods.
 */
using System;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MockDBProviderRegistrationAttribute : Attribute
    {
        public MockDBProviderRegistrationAttribute() { }
    }
}
