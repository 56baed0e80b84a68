/*
 * Whether to prompt a whitelisted user: DoNotPrompt 0, Prompt 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PromptForWhiteListedUser
    {   
        DoNotPrompt = 0,
        Prompt = 1,
        // members named by 047, written here; numbers not in the first commit
        CheckForWhiteListedUser = 2,
        False = 3,
        NoActionRequired = 4
    }
}
