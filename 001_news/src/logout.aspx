<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.logout" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<p>您已经安全注销。<a href="login.aspx">重新登录</a></p>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
