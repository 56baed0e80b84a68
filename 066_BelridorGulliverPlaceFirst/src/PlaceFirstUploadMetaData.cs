/*
 * Extends UploadMetaData with an IsOlderOrLocalFile flag for place-first uploads. The copying
 * constructor takes over five base fields from an existing instance and leaves the flag false.
 */
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.PlaceFirst
{
    public class PlaceFirstUploadMetaData : UploadMetaData
    {
        public PlaceFirstUploadMetaData() { }

        public PlaceFirstUploadMetaData(UploadMetaData uploadMetaData)
        {
            SoftwareVersion = uploadMetaData.SoftwareVersion;
            MilestoneType = uploadMetaData.MilestoneType;
            MilestoneDescription = uploadMetaData.MilestoneDescription;
            Comments = uploadMetaData.Comments;
            ClientCreatedTime = uploadMetaData.ClientCreatedTime;
        }

        public bool IsOlderOrLocalFile { get; set; }
    }
}
