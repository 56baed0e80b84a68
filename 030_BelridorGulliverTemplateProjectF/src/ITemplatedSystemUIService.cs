using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.TelsaTra;
using Belridor.Gulliver.PlaceFirst;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    /// <summary>
    /// Provides operations on <see cref="TemplatedSystemDTO"/> which is a cloud-aware representation of 
    /// a "templated system" which is a project domain model that has been built from (and remains connected to)
    /// a template artifact.
    /// </summary>
    public interface ITemplatedSystemUIService
    {
        /// <summary>
        /// Performs a CreateArtifact action with the Instant Helpers API for the associated template artifact.
        /// </summary>
        /// <param name="createRecord">Contains all the data needed to use the creation endpoint on the cloud API</param>
        /// <returns>Success flag indicating if the action was able to be performed</returns>
        public bool CreateCloudConnectedTemplatedSystem(TemplatedSystemCreateRecord createRecord);

        /// <summary>
        /// Returns the path to the associated templated system for the given template artifact. Also sets
        /// the path for the current session system file as discovered from the service.
        /// </summary>
        /// <param name="openRecord">Contains all the data needed to use the open endpoint on the cloud API</param>
        /// <returns>Has success flag and string path to system file for dump and load</returns>
        public (bool, string) OpenCloudConnectedTemplatedSystem(TemplatedSystemOpenRecord openRecord);

        /// <summary>
        /// Performs an UpdateArtifact action with the Instant Helpers API for the associated template artifact.
        /// </summary>
        /// <param name="updateRecord">Contains all the data needed to use the update endpoint on the cloud API</param>
        /// <returns>Has update result and string path for the artifact</returns>
        (TemplatedSystemUpdateResult Result, string ErrorMessage) UpdateCloudConnectedTemplatedSystem(TemplatedSystemUpdateRecord updateRecord);

        /// <summary>
        /// Transfers the given instance data to the overall project's instance data dictionary, for use
        /// for generating the template for upload back to the cloud in live edit.
        /// </summary>
        /// <param name="instanceData">Infrastructure instance data object read from the DAS</param>
        /// <returns>Success flag indicating if the instance was imported or not</returns>
        public bool ImportInstanceDataForLiveEdit(ReadOnlyDictionary<ObjectType, IList<InstanceData>> instanceData);
    }
}
