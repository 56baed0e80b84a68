/*
 * Pairs a regex pattern with a count of replies still expected: positive counts go down by one per
 * matching line, zero means satisfied, and negative means unbounded.
 */
namespace NwkComm
{
    public class ExpectedResponse
    {
        private string _regexPattern;
        public string RegexPattern
        {
            get
            {
                return _regexPattern;
            }
        }

        public int NumberOfResponses { get; set; }

        public ExpectedResponse(string regexPattern, int numberOfResponses)
        {
            this._regexPattern = regexPattern;
            this.NumberOfResponses = numberOfResponses;
        }
    }
}
