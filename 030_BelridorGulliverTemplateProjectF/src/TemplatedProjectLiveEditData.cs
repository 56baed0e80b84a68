/*
 * Keeps one shared set of live-edit data: instance data for the project template and for the
 * templated system, plus the template artifact ID. The setters store the caller's dictionaries by
 * reference. Readers get read-only wrappers over those same dictionaries. Cleanup empties the
 * dictionaries' contents.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;

namespace Belridor.Gulliver.TemplateProjectFramework
{
    public class TemplatedProjectLiveEditData : Singleton<TemplatedProjectLiveEditData> 
    {
        /// <summary>
        /// Null until a setter runs, so the read-only properties below return null before then.
        /// </summary>
        private System.Collections.Generic.Dictionary<ObjectType, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.InstanceData>>? projectTemplateInstanceData;
        private System.Collections.Generic.Dictionary<ObjectType, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.InstanceData>>? templatedSystemInstanceData;
        private Guid? projectTemplateArtifactId;

        /// <summary>
        /// AsReadOnly wraps the live dictionary rather than copying it, so later changes show
        /// through. The IList values inside remain mutable.
        /// </summary>
        public ReadOnlyDictionary<ObjectType, System.Collections.Generic.IList<InstanceData>>? ProjectTemplateInstanceData => projectTemplateInstanceData?.AsReadOnly();

        public ReadOnlyDictionary<ObjectType, System.Collections.Generic.IList<InstanceData>>? TemplatedSystemInstanceData => templatedSystemInstanceData?.AsReadOnly();

        public Guid? ProjectTemplateArtifactId
        {
            get => projectTemplateArtifactId;
            set => projectTemplateArtifactId = value;
        }

        /// <summary>
        /// Private, so the class cannot be constructed from outside.
        /// </summary>
        private TemplatedProjectLiveEditData() : base()
        {
        }

        public void SetProjectTemplateInstanceData(System.Collections.Generic.Dictionary<ObjectType, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.InstanceData>> instanceData)
        {
            // Stores the caller's dictionary itself, so OnCleanUp later clears the caller's
            // dictionary as well.
            projectTemplateInstanceData = instanceData;
        }
        
        public void SetTemplatedSystemInstanceData(System.Collections.Generic.Dictionary<ObjectType, System.Collections.Generic.IList<Belridor.Gulliver.DomainObjects.InstanceData>> instanceData)
        {
            templatedSystemInstanceData = instanceData;
        }

        /// <summary>
        /// Empties the dictionaries but keeps them, so the properties return empty wrappers
        /// afterwards rather than null. ProjectTemplateArtifactId is not reset here.
        /// </summary>
        protected override void OnCleanUp()
        {
            //clean up the instance data
            projectTemplateInstanceData?.Clear();
            templatedSystemInstanceData?.Clear();
        }
    }
}
