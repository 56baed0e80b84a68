using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects.CuratedContentLibrary
{
    /// <summary>
    /// Provides the list of templates from the Curated Library Store folder.
    /// </summary>
    public interface IContentTemplateStore
    {
        /// <summary>
        /// Gets the list of the templates to show in the ui.
        /// </summary>
        IReadOnlyList<ContentTemplateInfo> AllTemplates { get; }
    }
}
