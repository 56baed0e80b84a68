/*
 * Resolves the GUI project Guid of an artifact. It prefers the artifact's own GuiGuid and falls
 * back to the metadata's GUIProjectId, and in both places an empty Guid counts as absent. The
 * artifact itself must not be null, because its members are read without a check.
 */
using System;

namespace Belridor.Gulliver.TelsaTra
{
    public static class ArtifactDtoExtensionMethods
    {
        /// <summary>
        /// This method will lookup GUIGUID Id first, if not found will lookup tags for GUIGUID.
        /// </summary>
        public static Guid? GetArtifactGuiGuid(this ArtifactDto artifactDto)
        {
            Guid? guiGuid = null;

            //Guid located under ArtifactDto.
            if (artifactDto.GuiGuid != null && artifactDto.GuiGuid != Guid.Empty)
            {
                guiGuid = artifactDto.GuiGuid;
            }
            else
            {
                //Guid located in tags.
                if (artifactDto.MetaData != null && artifactDto.MetaData.GUIProjectId != Guid.Empty)
                {
                    guiGuid = artifactDto.MetaData.GUIProjectId;
                }

            }
            // Stays null when neither source holds a non-empty Guid.
            return guiGuid;
        }
    }
}
