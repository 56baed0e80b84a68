/*
 * Factory contract for typed requests: the project list request needs no input, while area,
 * solution option, unit item instance and configuration requests each take the URI to query.
 */
namespace Belridor.Gulliver.MyProjectsImport.MyProjectsFetcher
{
    internal interface IMyProjectsRequestProvider
    {
        AreaListRequest BuildAreaListRequest(string areaListUri);
        MyProjectsListRequest BuildMyProjectsListRequest();
        SolutionOptionsListRequest BuildSolutionOptionsListRequest(string solutionOptionUri);
        UnitItemInstanceConfigurationRequest BuildUnitItemInstanceConfurationRequest(string unitItemInstanceConfigurationUri);
        UnitItemInstanceListRequest BuildUnitItemInstanceListRequest(string unitItemInstanceUri);
    }
}
