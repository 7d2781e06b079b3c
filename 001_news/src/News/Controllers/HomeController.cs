/*
 * Fetches top headlines from the News API v1 articles endpoint and passes them to MVC views. Index
 * requests sixteen source ids one after another and keeps, for each, the source reported in the
 * response body and its first article. Any non-success status aborts the whole page with the Error
 * view. Each other news action requests one fixed source and hands that response's full article
 * list to a view named after the action. Every action builds its own HttpClient and the class
 * holds no fields, so the actions share no state and can be called in any order. About and Contact
 * only set a ViewBag message.
 */
using News.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Mvc;

namespace News.Controllers
{
    /// <summary>
    /// Holds no fields, so nothing carries over between requests or between actions.
    /// </summary>
    public class HomeController : Controller
    {
        /// <summary>
        /// The sixteen requests are awaited one at a time, never in parallel, so the model list
        /// keeps the order of Sources and the page waits for all round trips in turn. For example,
        /// if the fifth source fails after four succeeded, those four results are dropped and only
        /// the Error view is shown.
        /// </summary>
        public async System.Threading.Tasks.Task<ActionResult> Index()
        {
            // Each id goes unchanged into the source query parameter, and its position here sets
            // its position on the Index page. The single-source actions below use the same ids.
            var Sources = new string[] {"bbc-news","cnbc","espn","espn-cric-info","the-new-york-times","the-wall-street-journal","usa-today","the-telegraph","sky-news", "sky-sports-news", "nfl-news", "the-hindu", "the-guardian-uk", "google-news", "daily-mail", "fox-sports"};
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri("https://newsapi.org/v1/articles");
            // Filled only on success and passed as the view model; it ends with one entry per
            // source when every request succeeds.
            List<SourceArticles> sourceArticles = new List<SourceArticles>();
            foreach (var source in Sources)
            {
                
                // Ids are appended without escaping; they contain only lowercase letters and
                // hyphens, which need none. Unlike the single-source actions, no Accept header is
                // set here.
                HttpResponseMessage response = await client.GetAsync("?source=" + source + "&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
                // Any status outside 200–299 takes the else branch.
                if (response.IsSuccessStatusCode)
                {
                    // The JSON keys fill the ResponseArticle properties of the same name (Json.NET
                    // matches them ignoring case).
                    var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                    // Source comes from the response body's source field, not from the loop
                    // variable, so it holds the value the response reports.
                    SourceArticles srcArt = new SourceArticles();
                    srcArt.Source=tt.source;
                    // FirstOrDefault keeps only the first article in the order the response lists
                    // them. An empty list yields null, and the entry is still added with no
                    // article.
                    srcArt.article = tt.articles.FirstOrDefault();
                    sourceArticles.Add(srcArt);
                }
                else
                {
                    // Returning here ends the loop, so later sources are never requested.
                    return View("Error");
                }
            }
            // Renders the Index view with the list as its model.
            return View(sourceArticles);
        }
         /// <summary>
         /// Each single-source action below follows these same steps and differs only in the source
         /// id in the query. A change to the request or to the error handling has to be repeated in
         /// all sixteen.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> bbc()
        {
            
            HttpClient client = new HttpClient();
            client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

            client.DefaultRequestHeaders.Accept.Clear();
            // Clear then Add leaves application/json as the only Accept value, asking the server
            // for JSON.
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Relative to BaseAddress this resolves to
            // .../v1/articles?source=bbc-news&sortBy=top&apiKey=..., as in Index.
            HttpResponseMessage response = await client.GetAsync("?source=bbc-news&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
            if (response.IsSuccessStatusCode)
            {
                // The whole body is read as a string and deserialized into ResponseArticle, with
                // the same name matching as in Index.
                var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                // Unlike Index, the full articles list becomes the model. With no view name given,
                // MVC looks for a view named bbc.
                return View(tt.articles);
            }
            // Reached on any non-success status; no article data is passed to the error view.
            return View("Error");
        }
         /// <summary>
         /// Requests source cnbc. Its default view name is Getcnbc, not cnbc, because view lookup
         /// follows the method name.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> Getcnbc()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=cnbc&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source espn and renders the espn view with every returned article.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> espn()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=espn&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// The method name drops the hyphens of its source id, espn-cric-info.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> espncricinfo()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=espn-cric-info&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source the-new-york-times; the shorter method name nyt is also its view name.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> nyt()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=the-new-york-times&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source the-wall-street-journal and passes all its articles to the
         /// wallstreetjournal view.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> wallstreetjournal()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=the-wall-street-journal&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source usa-today; the method name omits the hyphen.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> usatoday()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=usa-today&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source the-telegraph; the leading "the-" is dropped from the method name.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> telegraph()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=the-telegraph&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source sky-news and renders the skynews view.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> skynews()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=sky-news&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source sky-sports-news. A failure here affects only this page, unlike in
         /// Index.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> skysportsnews()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=sky-sports-news&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source nfl-news and passes the full article list to the nflnews view.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> nflnews()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=nfl-news&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source the-hindu; hyphens are removed in the method and view name.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> thehindu()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=the-hindu&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source the-guardian-uk, so the method name theguardian drops the -uk suffix.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> theguardian()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=the-guardian-uk&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source google-news and renders the googlenews view.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> googlenews()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=google-news&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source daily-mail and renders the dailymail view.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> dailymail()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=daily-mail&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

         /// <summary>
         /// Requests source fox-sports. The method name is singular, foxsport, and that is the view
         /// name looked up.
         /// </summary>
         public async System.Threading.Tasks.Task<ActionResult> foxsport()
         {

             HttpClient client = new HttpClient();
             client.BaseAddress = new Uri("https://newsapi.org/v1/articles");

             client.DefaultRequestHeaders.Accept.Clear();
             client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

             HttpResponseMessage response = await client.GetAsync("?source=fox-sports&sortBy=top&apiKey=YOUR_NEWSAPI_KEY");
             if (response.IsSuccessStatusCode)
             {
                 var tt = JsonConvert.DeserializeObject<ResponseArticle>(response.Content.ReadAsStringAsync().Result);
                 return View(tt.articles);
             }
             return View("Error");
         }

        /// <summary>
        /// Stores a message in ViewBag for the About view to read; no request goes out.
        /// </summary>
        public ActionResult About()
        {
            ViewBag.Message = "News Hub";

            return View();
        }

        /// <summary>
        /// Follows the same pattern as About: only a ViewBag message is set before the Contact view
        /// renders.
        /// </summary>
        public ActionResult Contact()
        {
            ViewBag.Message = "Fentevan";

            return View();
        }
    }
}
