/*
 * Builds the tags attached to a saved file version and turns them into the single header sent with
 * the upload. FillArtifactTags writes into a dictionary the caller supplies. It always sets the
 * modifier from the current user, adds milestone, comments, software version and client time when
 * metadata is given, and adds an upload id when one is supplied. GetUploadHeader reads only the
 * DTO's ArtifactTags and joins them into one query-style string under the tagging header key.
 */
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using System;
using System.Collections.Generic;
using System.Text;

namespace Belridor.Gulliver.TelsaTra
{
    public static class ArtifactDataPreparationService
    {
        public const string ModifiedBy = "ModifiedBy";
        public const string Milestones = "Milestone";
        internal const string Comments = "Comments";
        internal const string SoftwareVersion = "SoftwareVersion";
        public const string ClientCreatedTime = "ClientCreatedTime";
        /// <summary>
        /// Prefix joined directly to the current user's GUID to form the ModifiedBy value, with no
        /// separator added between them.
        /// </summary>
        public const string ModifiedByPattern = "api/users/";
        /// <summary>
        /// Header name under which GetUploadHeader returns the joined tags; this is the Amazon S3
        /// object tagging header.
        /// </summary>
        internal const string ArtifactUploadHeaderKey = "x-amz-tagging";
        internal const string ClientUploadId = "ClientUploadId";

        /// <summary>
        /// Read again on every access, not cached; used as the fallback software version when the
        /// metadata carries none.
        /// </summary>
        public static string ApplicationVersion => GulliverCoreConfiguration.Instance.GetApplicationAssemblyVersion();

        /// <summary>
        /// This method to populate the tags if tags are not created
        /// </summary>
        /// <param name="tags"></param>
        /// <param name="saveMetaData"></param>
        public static void FillArtifactTags(Dictionary<string, string> tags, UploadMetaData saveMetaData, string clientUploadId = null)
        {
            // ModifiedBy is written even when saveMetaData is null, and it replaces any value
            // already in the dictionary.
            FillArtifactTag(tags, ModifiedBy, ModifiedByPattern + UserManager.Instance.GetCurrentUser().UserGuid);

            #region Add metadata 
            if (saveMetaData != null)
            {
                FillArtifactTag(tags, Milestones, saveMetaData.MilestoneDescription);
                FillArtifactTag(tags, Comments, saveMetaData.Comments);

                // A null or empty SoftwareVersion in the metadata falls back to the running
                // application's assembly version.
                string applicationVerion = string.IsNullOrEmpty(saveMetaData.SoftwareVersion) ? ApplicationVersion : saveMetaData.SoftwareVersion;
                FillArtifactTag(tags, SoftwareVersion, applicationVerion);
                FillArtifactTag(tags, ClientCreatedTime, saveMetaData.ClientCreatedTime.ToString()); // Add Client created time
            }
            #endregion

            // The upload id tag is written only for a non-empty id; otherwise any existing
            // ClientUploadId entry is left unchanged.
            if (!string.IsNullOrEmpty(clientUploadId))
            {
                FillArtifactTag(tags, ClientUploadId, clientUploadId);
            }
        }

        /// <summary>
        /// To get the upload headers in std format, in form of dictionary<key, string>
        /// </summary>
        /// <param name="artifactDto"></param>
        /// <returns>std header as dictionary</returns>
        public static IDictionary<string, string> GetUploadHeader(ArtifactDto artifactDto)
        {
            StringBuilder headerBuilder = new StringBuilder();
            // this will create string similar to "ModifiedBy=api/users/{userGuid}&Milestone=API Save"
            if (artifactDto.ArtifactTags != null)
            {
                foreach (KeyValuePair<string, string> tag in artifactDto.ArtifactTags)
                {
                    // Each tag appends key=value&, so tags A=1 and B=2 give A=1&B=2& before the
                    // trailing ampersand is trimmed.
                    headerBuilder = headerBuilder.Append($"{tag.Key}={Uri.EscapeDataString(tag.Value ?? string.Empty)}&");
                }
            }
            // this will remove the last "&"
            if (headerBuilder.Length > 0)
            {
                headerBuilder = headerBuilder.Remove(headerBuilder.Length - 1, 1);
            }
            // Always returns a one-entry dictionary; with null or no tags, the header value is an
            // empty string.
            return new Dictionary<string, string> { { ArtifactUploadHeaderKey, headerBuilder.ToString() } };
        }

        /// <summary>
        /// Adds or overwrites one tag, so a later call with the same key replaces the earlier
        /// value.
        /// </summary>
        private static void FillArtifactTag(Dictionary<string, string> tags, string key, string value)
        {
            if (tags == null) tags = new Dictionary<string, string>();

            if (!tags.ContainsKey(key))
            {
                tags.Add(key, value);
                return;
            }

            tags[key] = value;
        }
    }
}
