namespace Belridor.Gulliver.Infrastructure.Services.myProjects
{
    /// <summary>
    /// Represents Additional info about Product
    /// </summary>
    public class FeatureDetailsDto
    {
        /// <summary>
        /// Feature code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Feature description.
        /// </summary>
        public string Text { get; set; }
    }
}
