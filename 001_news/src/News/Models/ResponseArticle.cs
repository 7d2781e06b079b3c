/*
 * Shape of one News API articles response, filled by Json.NET in HomeController.
 */
using System.Collections.Generic;
using System.Web;

namespace News.Models
{
    public class ResponseArticle
    {
        public string status { get; set; }
        public string source { get; set; }
        public string sortBy { get; set; }
        public List<Articles> articles { get; set; }
    }
}
