/*
 * Formats a domain object's location path as a short multi-line label. It breaks the path at
 * backslashes into lines of about 30 characters and, by default, drops the last path part.
 */
using Belridor.Gulliver.DomainObjects;
using System;
using System.Text;

namespace Belridor.Gulliver.QuantumResi.Reports.PoEConnection
{
    public class DOPathSplitter
    {
        private const Int32 MAX_STRING_COUNT = 30;
        private const String PATH_SEPARATOR = "\\";

        public static String GetFullPathWithoutRootArea(ProjectDomainObjectBase domainObject, bool chopLastPart = true)
        {
            return GetFullPath(domainObject.Path.FullPathWithoutRootArea, chopLastPart);
            
        }

        private static String GetFullPath(String fullPath, bool chopLastPart = true)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder lineString = new StringBuilder();
            String tempPath = fullPath;
            // With chopLastPart a path without a backslash has only one part, so nothing remains.
            if (chopLastPart)
            {
                Int32 lastPathSeperator = tempPath.LastIndexOf(PATH_SEPARATOR);
                tempPath = lastPathSeperator >= 0 ? tempPath.Substring(0, lastPathSeperator) : String.Empty;    
            }

            foreach (String pathPart in tempPath.Split(PATH_SEPARATOR.ToCharArray()))
            {
                // Each part is added with a trailing backslash that this check does not count.
                // When adding a part would reach 30, the part goes on whichever line lands nearer
                // 30. With a 27-character line, "Bath" gives 31, 1 off versus 3, so it ends that
                // line. "Closet" gives 33, a tie at 3, so it starts the next line.
                if (lineString.Length != 0 && lineString.Length + pathPart.Length >= MAX_STRING_COUNT)
                {
                    Int32 currentOffsetFromTarget = Math.Abs(MAX_STRING_COUNT - lineString.Length);
                    Int32 nextOffsetFromTarget = Math.Abs(MAX_STRING_COUNT - (lineString.Length + pathPart.Length));
                    sb.Append(lineString.ToString());
                    lineString.Clear();

                    if (nextOffsetFromTarget < currentOffsetFromTarget)
                    {
                        sb.Append(pathPart);
                        sb.Append(PATH_SEPARATOR);
                        sb.Append(Environment.NewLine);
                    }
                    else
                    {
                        sb.Append(Environment.NewLine);
                        lineString.Append(pathPart);
                        lineString.Append(PATH_SEPARATOR);
                    }

                }
                else
                {
                    lineString.Append(pathPart);
                    lineString.Append(PATH_SEPARATOR);
                }
            }

            // Trailing line breaks, then the final backslash, are trimmed from the result.
            sb.Append(lineString.ToString().TrimEnd(Environment.NewLine.ToCharArray()));
            return sb.ToString().TrimEnd(Environment.NewLine.ToCharArray()).TrimEnd(PATH_SEPARATOR.ToCharArray());
        }
    }
}
