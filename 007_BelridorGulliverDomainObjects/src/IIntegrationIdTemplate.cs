using System.Collections.Generic;
using System.Linq;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    #region Interface - IIntegrationIdTemplate
    /// <summary>
    /// An Integration template used to generate id from available pool.
    /// </summary>
    public interface IIntegrationIdTemplate
    {
        #region Properties

        /// <summary>
        /// Name of the template to be displayed in UI.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Contains list of subfields used for identifying unique ids.
        /// </summary>
        IList<SubField> GetSubFields(ObjectType objectType);

        /// <summary>
        /// Returns Subfield type as enum and its associated Current value as definition type as uint.
        /// </summary>
        Dictionary<SubFieldType, uint> GetSubfieldsValue(DomainControlBase domainObject);

        /// <summary>
        /// Template type of this integration id template.
        /// </summary>
        IntegrationIDTemplateType TemplateType { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Generates an integration id depending on the SubField values.
        /// </summary>
        /// <returns></returns>
        uint GenerateIntegrationId(DomainControlBase domainControlBase);

        /// <summary>
        /// If some property has been changed when the integration id is dependent on that property,
        /// this function should be called so that further communication can be synced.
        /// pass 'this' if called from the domain object; pass 'Parent' if called from the properties object.
        /// </summary>
        /// <param name="parent"></param>
        void IntegrationIdHasChanged(DomainControlBase parent);

        /// <summary>
        /// Port is mostly used as a master template which should be loaded program wide. This gets any newly available user defined templates
        /// from the master and loads them into the port.
        /// </summary>
        /// <param name="template"></param>
        void LoadFromTemplate(IIntegrationIdTemplate template);

        /// <summary>
        /// Validates if the given id falls within a proper free list in case of AreaIndependentIntegrationIdTemplate
        /// or within the specified range in case of BroadcastIntegrationIdTemplate.
        /// </summary>
        bool ValidateIntegrationId(DomainControlBase domainControlBase, uint? integrationId);

        #endregion
    }

    #endregion Interface - IIntegrationIdTemplate
}
