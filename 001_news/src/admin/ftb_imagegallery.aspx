<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.ftb_imagegallery" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>图片库</title>
</head>
<body>
<form id="ImageGalleryForm" method="post" runat="server" enctype="multipart/form-data">
<p>图片库</p>
<FTB:ImageGallery id="ImageGallery" runat="server" />
</form>
</body>
</html>
