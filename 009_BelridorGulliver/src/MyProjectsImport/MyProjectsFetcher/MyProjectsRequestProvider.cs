/*
 * Default IMyProjectsRequestProvider that creates a new request object on every Build call and
 * passes the URI through unchanged. No network access happens here. A request fetches only when
 * the caller later invokes Fetch or GetConfiguration on it.
 */
using System;

namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    /* This class constructs myProjectsBaseRequest objects.. it uses IMyProjectsRequestProvider to enable faking of requests for unit tests */
    class MyProjectsRequestProvider : IMyProjectsRequestProvider
    {
        /// <summary>
        /// Takes no URI because MyProjectsListRequest always uses its own fixed path.
        /// </summary>
        public MyProjectsListRequest BuildMyProjectsListRequest()
        {
            return new MyProjectsListRequest();
        }

        public SolutionOptionsListRequest BuildSolutionOptionsListRequest(String solutionOptionUri)
        {
            return new SolutionOptionsListRequest(solutionOptionUri);
        }

        public AreaListRequest BuildAreaListRequest(String areaListUri)
        {
            return new AreaListRequest(areaListUri);
        }

        public UnitItemInstanceListRequest BuildUnitItemInstanceListRequest(String unitItemInstanceUri)
        {
            return new UnitItemInstanceListRequest(unitItemInstanceUri);
        }

        public UnitItemInstanceConfigurationRequest BuildUnitItemInstanceConfurationRequest(String unitItemInstanceConfigurationUri)
        {
            return new UnitItemInstanceConfigurationRequest(unitItemInstanceConfigurationUri);
        }
    }
}
