/*
 * Wraps one remote project DTO together with the request provider used to fetch its solution
 * options, and exposes its parsed id. Each lookup asks the server again, so results are never
 * stored on this object.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher;
using Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher.DTO;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsImportManagement
{
    [BelridorLogging]
    public class MyProject : MyProjectImportDataObjectBase
    {
        private readonly IMyProjectsRequestProvider requestProvider;

        /// <summary>
        /// Both arguments are required; a null either way throws ArgumentException rather than
        /// ArgumentNullException.
        /// </summary>
        internal MyProject(MyProjectDto myProjectDto, IMyProjectsRequestProvider requestProvider)
        {
            if (myProjectDto == null)
            {
                throw new System.ArgumentException("myProjectDto must be non-null");
            }

            if (requestProvider == null)
            {
                throw new System.ArgumentException("RequestProvider must be non-null");
            }

            MyProjectDto = myProjectDto;
            this.requestProvider = requestProvider;
        }

        public MyProjectDto MyProjectDto { get; private set; }

        /// <summary>
        /// Parses the UID again on every read. If the UID is not a GUID, the error is logged and
        /// Guid.Empty is returned rather than thrown.
        /// </summary>
        public Guid Guid
        {
            get
            {
                Guid guid = Guid.Empty;

                if (!Guid.TryParse(MyProjectDto.UID, out guid))
                {
                    ProcessGuidParseError("Unable to parse guid for myProject with UID " + MyProjectDto.UID);
                }

                return guid;
            }
        }

        /// <summary>
        /// This method runs a GET request to the myProjects server that queries a certain myProjects system client URI. This URI is built using the MyProjectDto for 
        /// this MyProject object, which stores a "mylutron:" URI that can be directly translated into an https URI. Each MyProject DTO also stores metadata needed when
        /// constructing the system/{systemId} portion of this URI.
        /// </summary>
        public virtual List<SolutionOption> GetSolutionOptions()
        {
            List<SolutionOption> options = new List<SolutionOption>();

            Log.LogInformation("Now running myProjects solutionOptionsRequest");

            string systemUri = MyProjectDto.SolutionOptions.Href;
            var request = requestProvider.BuildSolutionOptionsListRequest(systemUri);

            try
            {
                // When a result is not a SolutionOptionDto, the cast throws, and the catch turns
                // that into the exception rethrown by ProcessException.
                IEnumerable<IMyProjectImportDto> results = request.Fetch();
                if (results != null)
                {
                    foreach (var result in results)
                    {
                        options.Add(new SolutionOption((SolutionOptionDto)(object)result, requestProvider));
                    }

                    Log.LogInformation("Successfully fetched " + options.Count + " solution options for myProject " + MyProjectDto.Name);
                }
                else
                {
                    // A null response is not an error: the method returns an empty list.
                    Log.LogInformation("Received null response from solutionOptionsRequest!");
                }
            }
            catch (Exception exception)
            {
                ProcessException(exception, "=======Exception occurred while running solutionOptionsRequest from mylutron server=========");
            }

            return options;
        }
        /// <summary>
        /// Fetches the whole list from the server on each call, then returns the first option with
        /// an exactly matching UID, or null.
        /// </summary>
        public SolutionOption GetSolutionOption(string solutionOptionUid)
        {
            return this.GetSolutionOptions().FirstOrDefault(solutionOption => solutionOption.SolutionOptionDto.UID == solutionOptionUid);
        }
    }
}
