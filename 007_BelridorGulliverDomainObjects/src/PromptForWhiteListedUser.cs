/*
 * Whether to prompt a whitelisted user: DoNotPrompt 0, Prompt 1.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public enum PromptForWhiteListedUser
    {   
        DoNotPrompt = 0,
        Prompt = 1
    }
}
