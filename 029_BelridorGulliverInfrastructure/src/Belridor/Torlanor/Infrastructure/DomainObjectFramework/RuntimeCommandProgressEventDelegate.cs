namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
    /// <summary>
	/// set of delegate for runtime command progress change event
	/// </summary>
	/// <param name="sender">The Sender object.</param>
	/// <param name="e"><see cref="RuntimeCommandProgressEventArgs"/> object.</param>
	public delegate void RuntimeCommandProgressEventHandler(object sender, RuntimeCommandProgressEventArgs e);
}
