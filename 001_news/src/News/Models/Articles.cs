namespace News.Models
{
    /// <summary>
    /// One article of the service's JSON reply (ResponseArticle.articles). The property names
    /// follow the JSON keys.
    /// </summary>
    public class Articles
    {
        public string author { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public string urlToImage { get; set; }
        public string publishedAt { get; set; }
    }
}
