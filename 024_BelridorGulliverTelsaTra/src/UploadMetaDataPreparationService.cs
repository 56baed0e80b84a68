/*
 * Keeps one process-wide upload metadata record for the next milestone upload and merges each
 * newly requested milestone into it. CreateUploadMetaData either builds the record or folds a new
 * milestone flag, its description and its notes into the existing one, then cleans the comment
 * text and logs the result as JSON. RemoveMilestone takes one milestone back out, and clears
 * everything through ResetUploadMetaData when it was the last one. Every member is static, so all
 * callers share the same record, file name and project names until a reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    public static partial class UploadMetaDataPreparationService
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }

        /// <summary>
        /// Longest file name the FileName setter keeps; longer values are cut, not rejected.
        /// </summary>
        const int maxFileNameLength = 60;
        public const int MaxCommentLength = 256;
        /// <summary>
        /// Comments lose every character that is not a letter, a digit, whitespace or one of this
        /// short punctuation list.
        /// </summary>
        private const string unsupportedCharactersPattern = @"[^a-zA-Z0-9-+=._:/@\s]";
        private static string fileName;

        public static string FileName
        {
            get { return fileName; }
            set
            {
                // Keeps the first 60 characters, so a 75-character name is stored as its first 60;
                // null and empty pass through unchanged.
                if (!string.IsNullOrEmpty(value) && value.Length > maxFileNameLength)
                {
                    fileName = value.Substring(0, maxFileNameLength);
                }
                else
                {
                    fileName = value;
                }
            }
        }

        /// <summary>
        /// Shared accumulating record. Null means no milestone is pending, and CreateUploadMetaData
        /// uses that to choose between creating and merging.
        /// </summary>
        public static UploadMetaData UploadMetaData { get; set; }
        public static string? PreviousProjectName { get; set; }
        public static string? NewProjectName { get; set; }

        public static UploadMetaData CreateUploadMetaData(VersionOperationTypes versionOperationType, string? notes = null)
        {
            // None neither creates nor updates the shared record: the caller gets a fresh empty
            // object and any pending milestones stay as they are.
            if (versionOperationType == VersionOperationTypes.None)
            {
                return new UploadMetaData();
            }
            if (UploadMetaData == null)
            {
                CreateNewUploadMetaData(versionOperationType, notes);
            }
            else
            {
                UpdateUploadMetaData(versionOperationType, notes);
            }

            if (UploadMetaData is not null)
            {
                // Runs after every create or merge, so the returned comments are cleaned again
                // each time and never exceed MaxCommentLength.
                UploadMetaData.Comments = GetValidCommentsString(UploadMetaData.Comments);
            }

            Log.LogInformation(
                "Upload Meta Data Created: {UploadMetaData}",
                JsonConvert.SerializeObject(UploadMetaData)
            );
            return UploadMetaData;
        }

        public static void RemoveMilestone(VersionOperationTypes versionOperationType)
        {
            if (UploadMetaData != null && UploadMetaData.HasMilestoneType(versionOperationType))
            {
                Log.LogInformation("Place-first | Removing milestone {MilestoneType}, Current UploadMetaData: {UploadMetaData}",
                    versionOperationType.GetDescription(), JsonConvert.SerializeObject(UploadMetaData));
                // With other milestones still pending, only this one is taken out. If it is the
                // only one, the whole shared state is reset instead, so no record is left with an
                // empty milestone type.
                if (UploadMetaData.MilestoneType.GetAllVersionOperationTypes().Count > 1)
                {
                    UploadMetaData.MilestoneType &= ~versionOperationType;
                    RemoveMilestoneDescriptionForGivenType(versionOperationType);
                    RemoveMilestoneCommentForGivenType(versionOperationType);
                }
                else
                {
                    ResetUploadMetaData();
                }
            }
        }
        public static void ResetUploadMetaData()
        {
            // Clearing the record makes the next CreateUploadMetaData call build a new one instead
            // of merging.
            UploadMetaData = null;
            FileName = string.Empty;
            PreviousProjectName = string.Empty;
            NewProjectName = string.Empty;
        }

        private static void UpdateUploadMetaData(VersionOperationTypes versionOperationType, string? notes)
        {

            if (UploadMetaData == null)
                return;

            // A milestone that is already present is not added again, so its description and notes
            // are not duplicated; only the timestamp and version below are refreshed.
            if (!UploadMetaData.HasMilestoneType(versionOperationType))
            {
                UploadMetaData.MilestoneType |= versionOperationType;
                // Descriptions accumulate as a colon-separated list: an existing "A" becomes "A:B"
                // when a milestone described as B is added.
                UploadMetaData.MilestoneDescription += ":" + versionOperationType.GetDescription();
                UploadMetaData.Comments += string.IsNullOrEmpty(UploadMetaData.Comments) || string.IsNullOrEmpty(notes) ? notes ?? string.Empty : ": " + notes;

            }
            // Unix epoch milliseconds in UTC, renewed on every merge call even when the milestone
            // was already present.
            UploadMetaData.ClientCreatedTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            UploadMetaData.SoftwareVersion = ArtifactDataPreparationService.ApplicationVersion;
        }

        private static void CreateNewUploadMetaData(VersionOperationTypes versionOperationType, string? notes)
        {
            UploadMetaData =
                new UploadMetaData
                {
                    MilestoneType = versionOperationType,
                    MilestoneDescription = versionOperationType.GetDescription() ?? string.Empty,
                    Comments = notes ?? string.Empty,
                    SoftwareVersion = ArtifactDataPreparationService.ApplicationVersion,
                    ClientCreatedTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
                };
        }

        /// <summary>
        /// Strips unsupported characters first, then joins line breaks, then truncates, so the
        /// length limit applies to the cleaned text. For example "Fix #1", a CR LF pair and "ok"
        /// become "Fix 1 ok". A lone line feed stays, because whitespace passes the pattern.
        /// </summary>
        private static string GetValidCommentsString(string commentsString)
        {
            commentsString = Regex.Replace(commentsString, unsupportedCharactersPattern, string.Empty);
            commentsString = commentsString.Replace("\r\n", " ");

            if (commentsString.Length > MaxCommentLength)
            {
                // Keeps the first 256 characters; shorter text is returned unchanged.
                commentsString = commentsString.Substring(0, MaxCommentLength);
            }

            return commentsString;
        }

        private static void RemoveMilestoneDescriptionForGivenType(VersionOperationTypes versionOperationType)
        {
            if (UploadMetaData == null)
                return;

            try
            {
                // Splits the colon-joined list that UpdateUploadMetaData builds, such as "A:B:C".
                var milestoneDescriptions = UploadMetaData.MilestoneDescription.Split(':').ToList();
                var givenDescription = versionOperationType.GetDescription();
                if (givenDescription != null)
                {
                    // Only the first exact match is removed, so if the same description appears
                    // twice, one copy remains.
                    var removableDescription = milestoneDescriptions.FirstOrDefault(milestoneDescription => givenDescription.Equals(milestoneDescription));
                    if (removableDescription != null)
                    {
                        milestoneDescriptions.Remove(removableDescription);
                    }
                }

                // Rebuilds the list with a colon before each entry and then drops the first
                // character: removing B from "A:B:C" gives ":A:C" and then "A:C". An empty list
                // leaves an empty string, which is why the drop is guarded.
                UploadMetaData.MilestoneDescription = string.Empty;
                foreach (var milestoneDescription in milestoneDescriptions)
                {
                    UploadMetaData.MilestoneDescription += ":" + milestoneDescription;
                }

                if (!string.IsNullOrEmpty(UploadMetaData.MilestoneDescription))
                {
                    UploadMetaData.MilestoneDescription = UploadMetaData.MilestoneDescription.Remove(0, 1);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | Failed to remove milestone description for VersionOperatonType {VersionOperationType}", versionOperationType.GetDescription());
            }
        }

        private static void RemoveMilestoneCommentForGivenType(VersionOperationTypes versionOperationType)
        {
            if (UploadMetaData == null)
                return;

            try
            {
                // Comments are treated as a list separated by a colon and a space, and are rebuilt
                // the same way below.
                var milestoneComments = UploadMetaData.Comments.Split(new string[] { ": " }, StringSplitOptions.None).ToList();
                string givenComment = string.Empty;

                var removableComment = milestoneComments.FirstOrDefault(comment => givenComment.StartsWith(comment));
                if (removableComment != null)
                {
                    milestoneComments.Remove(removableComment);
                }

                // Mirrors the description rebuild: each entry gets a ": " prefix and the first two
                // characters are cut afterwards, so the entries X and Y become "X: Y".
                UploadMetaData.Comments = string.Empty;
                foreach (var milestoneDescription in milestoneComments)
                {
                    UploadMetaData.Comments += ": " + milestoneDescription;
                }

                if (!string.IsNullOrEmpty(UploadMetaData.Comments))
                {
                    UploadMetaData.Comments = UploadMetaData.Comments.Remove(0, 2);
                }
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "Place-first | Failed to remove milestone comment for VersionOperatonType {VersionOperationType}", versionOperationType.GetDescription());
            }
        }
    }
}
