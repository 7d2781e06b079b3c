<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_error" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
</head>
<body>
<p><%= RunError %></p>
<p><a href="../login.aspx">会员登录</a> | <a href="../index.aspx">返回首页</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
