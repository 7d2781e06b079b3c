<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.sitemap" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script type="text/javascript" src="js/menu.js"></script>
<script type="text/javascript"><%= jsSortNav %></script>
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<h3>网站地图</h3>
<p><%= Map %></p>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
