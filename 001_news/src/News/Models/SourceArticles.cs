/*
 * Pairs a source id with its first article for Index.
 */
using System.Web;

namespace News.Models
{
    public class SourceArticles
    {
        public string Source { get; set; }
        public Articles article {get;set;}
    }
}
