/*
 * Carries a request to clear the local cache, the pending uploads, or both, for a set of artifact
 * ids. Validate accepts it only when the list is non-empty, every id matches the format, and at
 * least one flag is set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload {

	[PlaceFirstMessageType(PlaceFirstMessageTypeEnum.ClearCacheOrPendingUploadRequest)]
	public partial class ClearCacheOrPendingUploadRequestDto : IPlaceFirstMessagePayload {

		public required List<string> ArtifactIds { get; set; }
		public bool ClearCache { get; set; }
		public bool ClearPendingUploads { get; set; }

		/// <summary>
		/// Checks only the length and the character set: exactly 36 letters, digits or hyphens, in
		/// any position.
		/// </summary>
		[GeneratedRegex(@"^[a-zA-Z0-9-]{36}$")]
		private static partial Regex ArtifactIdFormat();

		public bool Validate() {
			if (ArtifactIds.Count <= 0)
				return false;

			if (!ArtifactIds.TrueForAll(ArtifactIdFormat().IsMatch))
				return false;

			if (!ClearCache && !ClearPendingUploads)
				return false;

			return true;
		}
	}
}
