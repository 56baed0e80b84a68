/*
 * Supplies the single DomainCompiler used as a CompilerProcessorBase. It does no work before or
 * after compiling and only reports a localized description.
 */
using System;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.Infrastructure.CachingFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Domain compiler
    /// </summary>
    internal class DomainCompiler : CompilerProcessorBase
    {
        /// <summary>
        /// Created when the type is first used. Because the constructor is private, Instance always
        /// returns this one object.
        /// </summary>
        private static DomainCompiler instance = new DomainCompiler();

        private DomainCompiler()
        {
        }

        public static DomainCompiler Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Neither compile hook does any work.
        /// </summary>
        public override void OnBeforeCompile()
        {
        }

        public override void OnAfterCompile()
        {
        }

        public override String Description
        {
            get
            {
                // The text is fetched from the I18N reader under DomainCompiler_Description on
                // every get and is never cached here.
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DomainCompiler_Description);
            }
        }
    }
}
