/*
 * Starts every import: it fetches the user's remote project list and wraps each entry as a
 * MyProject that shares one request provider. Failures pass through the base class handler, so
 * callers get an exception and never a partial list.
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
    /// <summary>
    /// Entry class to managine Any MyProjects import operation.
    /// Can be used to fetch and merge a myProjects project.
    /// </summary>
    [BelridorLogging]
    public class MyProjectsImportManager : MyProjectImportDataObjectBase, IMyProjectsImportManager
    {
        private IMyProjectsRequestProvider myProjectsRequestProvider;

        /// <summary>
        /// Creates the provider on first use and reuses it afterwards, so every MyProject built by
        /// this manager shares one instance.
        /// </summary>
        internal virtual IMyProjectsRequestProvider RequestProvider
        {
            get
            {
                if (myProjectsRequestProvider == null)
                    myProjectsRequestProvider = new MyProjectsRequestProvider();

                return myProjectsRequestProvider;
            }
        }

        /// <summary>
        /// This method runs a GET request to the myProjects client service that, according to some filters added onto the URI, returns a list of 
        /// MyProjects currently stored on a user's myProjects account. Each entry in the list is a MyProjectDto: a Data Transfer Object representation
        /// of a MyProject from myProjects, and effectively describes how to construct the URI for a MyProject that is to be queried from the myProjects server
        /// with the MyProject.GetSolutionOptions() method.
        /// </summary>
        public virtual List<MyProject> GetMyProjectsList()
        {
            List<MyProject> projects = new List<MyProject>();

            try
            {
                Log.LogInformation("Now running myProjectsListRequest");

                IEnumerable<IMyProjectImportDto> results = RequestProvider.BuildMyProjectsListRequest().Fetch();
                if (results != null)
                {
                    foreach (var result in results)
                    {
                        // Each result is cast to MyProjectDto; a result of another type throws,
                        // and the catch turns that into the rethrown error.
                        projects.Add(new MyProject((MyProjectDto)(object)result, RequestProvider));
                    }

                    Log.LogInformation("Successfully fetched " + projects.Count + " projects from myProjects");
                }
                else
                {
                    // A null response yields an empty list, which callers cannot tell apart from
                    // an account with no projects.
                    Log.LogInformation("Received null response from myProjectsListRequest!");
                }
            }
            catch (Exception exception)
            {
                ProcessException(exception, "=======Exception occurred while running myProjectsListRequest from mylutron server=========");
            }

            return projects;
        }

        /// <summary>
        /// Fetches the full list again on each call and returns the first project with an exactly
        /// matching UID, or null.
        /// </summary>
        public MyProject GetMyProject(string projectUid)
        {
            return this.GetMyProjectsList().FirstOrDefault(project => project.MyProjectDto.UID == projectUid);
        }
    }
}
