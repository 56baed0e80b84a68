namespace Belridor.Gulliver.Infrastructure.myBelridorService
{
	/// <summary>
	/// Class company
	/// </summary>
	public class Company
	{
        /// <summary>
	    /// Gets or sets the Address Details .
	    /// </summary>
	    public AddressDetails AddressDetails { get; set; }

	    /// <summary>
	    /// Gets or sets the CompanyType to Person.
	    /// </summary>
	    public string CompanyType { get; set; }

	    /// <summary>
	    /// Gets or sets the company name.
	    /// </summary>
	    public string Name { get; set; }
	}
}
