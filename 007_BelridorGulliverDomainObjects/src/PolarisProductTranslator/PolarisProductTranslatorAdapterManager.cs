/*
 * Entry point for gathering an object's product properties: it asks the factory for the adapter
 * that fits the object and returns that adapter's FetchProperties result. The adapter is resolved
 * again on every call, and a null object throws before the factory is reached.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects.PolarisProductTranslator.Adapters;

namespace Belridor.Gulliver.DomainObjects.PolarisProductTranslator
{
    public class PolarisProductTranslatorAdapterManager : IPolarisProductTranslatorAdapterManager
    {
        private readonly IPolarisProductTranslatorAdapterFactory adapterFactory;

        public PolarisProductTranslatorAdapterManager(IPolarisProductTranslatorAdapterFactory adapterFactory)
        {
            this.adapterFactory = adapterFactory;
        }

        public Dictionary<string, string> GetProperties(DomainObjectBase domainObjectBase)
        {
            ArgumentNullException.ThrowIfNull(domainObjectBase);
            return this.adapterFactory.GetAdapter(domainObjectBase).FetchProperties(domainObjectBase);
        }
    }
}
