/*
 * Reads site-wide settings from config/conf.config into public string fields, which stay null
 * until Info is called. Server.MapPath resolves the relative path against the current request's
 * directory.
 */
namespace news
{
	using System.Xml;

	/// <summary>
	/// ConfInfo 的摘要说明。
	/// </summary>
	public class ConfInfo: System.Web.UI.Page
	{
		public string Url;
		public string Email;
		public string Logo;
		public string Banner;
		public string StyleFilePath;
		public string SysState;
		public void Info()
		{
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.Load(Server.MapPath("config/conf.config"));
			XmlNodeList objNodes = xmldoc.GetElementsByTagName("url");
			// Each setting is the value attribute of the first element with that tag name; a
			// missing element or attribute throws NullReferenceException, and no defaults are
			// applied.
			Url = objNodes[0].Attributes["value"].Value;
			objNodes = xmldoc.GetElementsByTagName("email");
			Email = objNodes[0].Attributes["value"].Value;
			objNodes = xmldoc.GetElementsByTagName("logo");
			Logo = objNodes[0].Attributes["value"].Value;
			objNodes = xmldoc.GetElementsByTagName("banner");
			Banner = objNodes[0].Attributes["value"].Value;
			objNodes = xmldoc.GetElementsByTagName("style");
			StyleFilePath = objNodes[0].Attributes["value"].Value;
			objNodes = xmldoc.GetElementsByTagName("state");
			SysState = objNodes[0].Attributes["value"].Value;
		}
	}
}
