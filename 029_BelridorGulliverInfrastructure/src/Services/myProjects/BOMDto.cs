using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// BomDto
    /// </summary>
    public class BOMDto
    {
        /// <summary>
        /// Details of Project.
        /// </summary>
        public ProjectDetailsDto ProjectDetails { get; set; }

        /// <summary>
        /// PartListinformation.
        /// </summary>
        public List<LineItemDto> LineItems { get; set; }

        /// <summary>
        /// User Email
        /// </summary>
        public string CreatedByUserEmail { get; set; }
    }
}
