/*
 * Outcome of a project upload reported through place first.
 */
namespace Belridor.Gulliver.TelsaTra;

public enum ProjectUploadStatus
{
    // Ordinal for the enum is important since project upload outcome received by place first
    // is used directly to populate the enum value

    // Unknown cannot occur in upload status call. Indicates that project upload outcome received by place first
    // was not found in the enum.
    Unknown = 0,
    /// <summary>
    /// Successful and Failed have fixed explicit values, so reordering the members would not change
    /// them.
    /// </summary>
    Successful = 1,
    Failed = 2,
}
