/*
 * Plain data holder with two integer properties, a Messages container and an output string.
 */
namespace BRISANEX.API.Base
{
    public class SearchResult
    {
        public int Id { get; set; }
        public int TotNumResult { get; set; }
        public Messages messagesList { get; set;}
        public string Output {get;set;}
    }
}
