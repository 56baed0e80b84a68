/*
 * Value-type bundle of a place id and an artifact id, plus an optional continuation token and page
 * size, where null means not given.
 */
namespace Belridor.Gulliver.TelsaTra
{
    public struct ArtifactVersionParameters
    {
        public Guid PlaceId { get; set; }
        public Guid ArtifactId { get; set; }
        public string? ContinuationToken { get; set; }
        public int? PageSize { get; set; }
    }
}
