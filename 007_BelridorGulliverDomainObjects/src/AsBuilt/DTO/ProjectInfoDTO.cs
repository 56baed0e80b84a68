/*
 * Carries project-wide electrical preferences for the export: country ISO name, most common and
 * alternate voltage, most common and alternate breaker size, and whether ELCDs are allowed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace AsBuilt.DTO
{
    public class ProjectInfoDTO : AsBuiltDomainObjectsBaseDTO
    {
        public ProjectInfoDTO() { }
        public ProjectInfoDTO(Project project) : base(project.ObjectType, project.Id, project.Name)
        {
            CountryISOName = project.CountryISOName;
            MostCommonVoltage = project.MostCommonVoltage;
            AlternateVoltage = project.AlternateVoltage;
            MostCommonAmperage = project.MostCommonAmperage;
            AlternateAmperage = project.AlternateAmperage;
            AreELCDsAllowedInProjectPreference = project.AreELCDsAllowedInProjectPreference;
        }
        public string CountryISOName { get; set; }
        public VoltageTypes MostCommonVoltage { get; set; }
        public VoltageTypes AlternateVoltage { get; set; }
        public BreakerSizeTypes MostCommonAmperage { get; set; }
        public BreakerSizeTypes AlternateAmperage { get; set; }
        /// <summary>
        /// Kept nullable as in the project, so null is exported as distinct from false.
        /// </summary>
        public bool? AreELCDsAllowedInProjectPreference { get; set; }
    }
}
