/*
 * Holds two fixed HTML fragments as public fields: Ver, a table with version and licence text, and
 * Bulletin, an iframe that loads a remote bulletin page.
 */
namespace news.admin
{
	using System;

	/// <summary>
	/// Version 的简要说明。
	/// </summary>
	public class Version
	{
		public string Ver="<!-- 示例之家 --><table width='90%' align='center'><tr><td>示例新闻系统预览版，版本号：Beta1&nbsp;1.5.2.0902</td></tr><tr><td align='right'>程序设计：示例作者<br>版权所有&copy;2005-9-01<br>Free&nbsp;for&nbsp;personal&nbsp;and&nbsp;non-commercial&nbsp;use</td></tr></table>";
		public string Bulletin="<!-- 示例之家 --><IFRAME src='http://author.example/bulletin' frameBorder='0' width='100%' scrolling='no'></IFRAME>";
	}
}
