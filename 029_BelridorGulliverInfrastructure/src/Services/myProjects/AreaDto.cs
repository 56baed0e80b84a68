/*
 * Holds one level of an area path as a name with an optional nested child area.
 */
using System.Collections.Generic;

namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// AreaDto
    /// </summary>
    public class AreaDto
    {
        /// <summary>
        /// Takes the first name and recurses on the rest, so Building, Floor yields Building with
        /// child Floor; it empties the caller's list.
        /// </summary>
        public AreaDto(List<string> areaPath)
        {
            if (areaPath.Count > 0)
            {
                Name = areaPath[0];
                areaPath.RemoveAt(0);
                if (areaPath.Count > 0)
                {
                    ChildArea = new AreaDto(areaPath);
                }
            }
        }

        public AreaDto(string areaName)
        {
            Name = areaName;
        }

        public AreaDto()
        {
        }

        public string Name { get; set; }

        public AreaDto ChildArea { get; set; }
    }
}
