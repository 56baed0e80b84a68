using Belridor.Gulliver.Infrastructure.Configuration;
using System;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Interface for defining object capable of providing domain objects and loading project file
    /// </summary>
    public interface IDomainObjectProvider
    {
        /// <summary>
        /// Event is fired when project file reading has some progress
        /// </summary>
        event ProjectLoadingProgressEventHandler? OnProjectLoadingProgressChanged;

        /// <summary>
        /// Returns the project file path
        /// </summary>
        string ProjectFilePath { get; }

        /// <summary>
        /// Returns guid for current file handled by this provider
        /// </summary>
        Guid Guid { get; }

        /// <summary>
        /// Intializes project file
        /// </summary>
        /// <param name="projectFilePath">Project file path</param>
        void InitializeProjectFile(string projectFilePath, ProductType productType = ProductType.Unknown);

        /// <summary>
        /// Forces re-laod of the data provider
        /// </summary>
        void ReloadDataProvider();

        /// <summary>
        /// Closes the data provider
        /// </summary>
        void CloseDataProvider();
    }
}
