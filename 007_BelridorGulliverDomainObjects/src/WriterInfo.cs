/*
 * Holds one shared WriterInfoItem table keyed by ObjectType, created empty and then filled by
 * PopulateInfoDictionary.
 */
using System.Collections.Generic;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    public partial class WriterInfo
    {
        /// <summary>
        /// The runtime runs this once, before WriterInfo is first used.
        /// </summary>
        static WriterInfo()
        {
            infoDictionary = new Dictionary<ObjectType, WriterInfoItem>();
            PopulateInfoDictionary();
        }
    }
}
