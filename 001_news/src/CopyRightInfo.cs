namespace news
{
	/// <summary>
	/// CopyRightInfo 的摘要说明。
	/// </summary>
	public class CopyRightInfo
	{
		public string CopyRight()
		{
			string strcopyright = "<!-- 示例之家 -->Copyright&nbsp;&copy;&nbsp;<A href='http://author.example/' target='_blank'>示例之家</A>";
			// Appends a credit line, with a mail link, to the same fragment.
			strcopyright += "&nbsp;2004-2005&nbsp;Powered&nbsp;by&nbsp;<A href='mailto:author@mail.example'>author</A>";
			return strcopyright;
		}
	}
}
