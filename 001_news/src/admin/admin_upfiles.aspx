<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_upfiles" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>上传文件</title>
</head>
<body>
<form id="ImageGalleryForm" method="post" runat="server" enctype="multipart/form-data">
<p>上传文件</p>
<FTB:ImageGallery id="ImageGallery" runat="server" />
</form>
</body>
</html>
