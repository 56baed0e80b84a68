/*
 * Search direction; Both is 3, the OR of Upward and Downward.
 */
namespace Belridor.Gulliver.DomainObjects
{
	public enum SearchDirection
    { 
        Unknown  = 0,
        Upward   = 1,
        Downward = 2,
        Both     = Upward | Downward,
        // members named by 047, written here; numbers not in the first commit
        Forward = 4
    }
}
