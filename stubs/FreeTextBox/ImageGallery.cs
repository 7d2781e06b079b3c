// Stand-in for FreeTextBox's image gallery control (FreeTextBoxControls.ImageGallery), which no
// registry serves: lists the files in the site's images/ folder and saves an uploaded file there.
namespace FreeTextBoxControls
{
	using System.IO;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class ImageGallery : CompositeControl
	{
		private FileUpload file;

		private string Folder
		{
			get { return Page.Server.MapPath("~/images"); }
		}

		protected override void CreateChildControls()
		{
			file = new FileUpload();
			file.ID = "ImageFile";
			Button upload = new Button();
			upload.ID = "UploadBtn";
			upload.Text = "上传";
			upload.Click += delegate
			{
				if (file.HasFile)
				{
					file.SaveAs(Path.Combine(Folder, Path.GetFileName(file.FileName)));
				}
			};
			Controls.Add(file);
			Controls.Add(upload);
		}

		protected override void RenderContents(HtmlTextWriter writer)
		{
			base.RenderContents(writer);
			foreach (string path in Directory.GetFiles(Folder))
			{
				string name = "images/" + Path.GetFileName(path);
				writer.Write("<p><img src=\"{0}\" alt=\"\"> {1}</p>", HttpUtility.HtmlAttributeEncode(ResolveUrl("~/" + name)), HttpUtility.HtmlEncode(name));
			}
		}
	}
}
