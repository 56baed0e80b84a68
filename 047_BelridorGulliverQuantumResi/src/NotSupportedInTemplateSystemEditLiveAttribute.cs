/*
 * Marker attribute that carries no data; IsNotPresent returns true when the given member lacks it.
 * AllowMultiple is false, so it appears at most once per target.
 */
using System;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public class NotSupportedInTemplateSystemEditLiveAttribute : Attribute
    {
        public NotSupportedInTemplateSystemEditLiveAttribute()
        {
        }

        public static bool IsNotPresent(MemberInfo memberInfo)
        {
            var attribute = GetCustomAttribute(memberInfo, typeof(NotSupportedInTemplateSystemEditLiveAttribute));
            return attribute == null;
        }
    }
}
