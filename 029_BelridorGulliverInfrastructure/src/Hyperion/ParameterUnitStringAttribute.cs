/*
 * Attaches the key of a parameter's unit text to any code element. It accepts either a numeric id
 * or a string key; both are converted to I18NStringKey and passed to the base attribute.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using System;

namespace Belridor.Gulliver.Infrastructure.Hyperion
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple=false)]
    public class ParameterUnitStringAttribute : I18NInformationAttributeBase
    {
        private ParameterUnitStringAttribute(I18NStringKey stringKey) : base(stringKey){}
        public ParameterUnitStringAttribute(int stringId) :this((I18NStringKey)stringId) {}
        public ParameterUnitStringAttribute(string stringKey):this((I18NStringKey)stringKey){}
    }
}
