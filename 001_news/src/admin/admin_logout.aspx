<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_logout" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
</head>
<body>
<p>您已退出后台管理。</p>
<p><a href="../index.aspx">返回首页</a> | <a href="admin_login.aspx">重新登录</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
