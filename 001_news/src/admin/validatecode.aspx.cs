/*
 * Renders a random four-digit number as a small GIF and stores the same number in
 * Session["imagenumber"], so a later request can compare the user's entry against it.
 */
namespace news.admin
{
	using System;
	using System.Drawing;
	using System.Drawing.Imaging;

	/// <summary>
	/// 验证码图片：随机四位数字存入 Session["imagenumber"]，供 admin_login 核对。
	/// </summary>
	public class validatecode : System.Web.UI.Page
	{
		override protected void OnInit(EventArgs e)
		{
			this.Load += new System.EventHandler(this.Page_Load);
			base.OnInit(e);
		}

		private void Page_Load(object sender, System.EventArgs e)
		{
			// Next excludes its upper bound, so the value is always 1000 to 9999 and always four
			// digits wide.
			string number = new Random().Next(1000, 10000).ToString();
			Session["imagenumber"] = number;
			Bitmap image = new Bitmap(60, 22);
			Graphics g = Graphics.FromImage(image);
			g.Clear(Color.White);
			g.DrawString(number, new Font("DejaVu Sans Mono", 12, FontStyle.Bold), Brushes.Black, 2, 2);
			Response.ContentType = "image/gif";
			image.Save(Response.OutputStream, ImageFormat.Gif);
			g.Dispose();
			image.Dispose();
			Response.End();
		}
	}
}
