/*
 * Exposes a shade-group button-group template as two values: the ID of its template button-group
 * info and the shade groups it controls, cast to an integer.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ShadeGroupButtonGroupTemplateData : DataObjectBase
    {
        private ShadeGroupButtonGroupTemplate shadeGroupButtonGroupTemplate;
        public ShadeGroupButtonGroupTemplateData(IDomainObject shadeGroupButtonGroupTemplate) : base(shadeGroupButtonGroupTemplate)
        {
            // This is a direct cast, so an object of another type throws InvalidCastException
            // here, while null passes and makes the getters throw later.
            this.shadeGroupButtonGroupTemplate = (ShadeGroupButtonGroupTemplate)shadeGroupButtonGroupTemplate;
        }
        public Int64 TemplateButtonGroupInfoID
        {
            // The template info is read through GetDefaultID, so the processor gets a number
            // rather than an object.
            get { return GetDefaultID(shadeGroupButtonGroupTemplate.TemplateButtonGroupInfo); }
        }
        
        public Int64 ShadeGroupsToControl
        {
            get { return (int)shadeGroupButtonGroupTemplate.ShadeGroupsToControl;}
        }
        
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    shadeGroupButtonGroupTemplate = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
