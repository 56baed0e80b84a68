/*
 * Holds the built-in content templates, loading them through ContentTemplateJsonLoader.Load the
 * first time AllTemplates is read. Later reads return the same list.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure;
 
namespace Belridor.Gulliver.DomainObjects.CuratedContentLibrary
{
    /// <summary>
    /// Gal-defined store of <see cref="ContentTemplateInfo"/> keyed by template id. Templates are
    /// loaded lazily from the embedded <c>content-templates.json</c> asset on first access — see
    /// <see cref="ContentTemplateJsonLoader"/>.
    ///
    /// Tests can swap the <see cref="Instance"/> implementation with a fake to exercise templates
    /// not present in the production asset.
    /// </summary>
    public class ContentTemplateStore : IContentTemplateStore
    {
        /// <summary>
        /// Settable process-wide so tests can swap in a fake. Code that read Instance earlier keeps
        /// its old reference.
        /// </summary>
        public static IContentTemplateStore Instance { get; set; } = new ContentTemplateStore();
 
        public IReadOnlyList<ContentTemplateInfo> AllTemplates
        {
            get { return _allTemplates.Value; }
        }
 
        /// <summary>
        /// Lazy's default mode runs Load once even under concurrent first reads. An exception from
        /// Load is cached and rethrown on every later read.
        /// </summary>
        private readonly Lazy<IReadOnlyList<ContentTemplateInfo>> _allTemplates =
            new Lazy<IReadOnlyList<ContentTemplateInfo>>(ContentTemplateJsonLoader.Load);
    }
}
