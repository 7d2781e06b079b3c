/*
 * Adds HandleErrorAttribute to every action as a global filter for unhandled exceptions.
 */
using System.Web;
using System.Web.Mvc;

namespace News
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
