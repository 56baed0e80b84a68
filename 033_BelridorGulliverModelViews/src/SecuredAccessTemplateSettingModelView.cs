/*
 * Exposes the secured-access setting of an area template to the view and passes its stand-alone
 * button group info straight through to the domain object. The setter ignores null, so the stored
 * info can be replaced but never cleared.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Represents SecuredAccessTemplateSetting in the view.
    /// </summary>
    public class SecuredAccessTemplateSettingModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {
        internal SecuredAccessTemplateSetting SecuredAccessTemplateSetting
        {
            get { return (SecuredAccessTemplateSetting)this.DomainObject; }
        }

        /// <summary>
        /// Gets or sets the standalone QS Template button group info.
        /// </summary>
        /// <value>
        /// The standalone QS template button group info.
        /// </value>
        public StandAloneQSTemplateButtonGroupInfo StandAloneQSTemplateButtonGroupInfo
        {
            get
            {
                return this.SecuredAccessTemplateSetting.StandAloneQSTemplateButtonGroupInfo;
            }

            set
            {
                // A null assignment does nothing and keeps the previous info.
                if (value != null)
                {
                    this.SecuredAccessTemplateSetting.StandAloneQSTemplateButtonGroupInfo = value;
                }
            }
        }
    }
}
