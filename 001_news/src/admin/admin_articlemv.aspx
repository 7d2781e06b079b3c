<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_articlemv" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>移动新闻</title>
</head>
<body>
<form id="ArticleMove" method="post" runat="server">
将栏目 <asp:DropDownList id="oClassddl" runat="server"><asp:ListItem Value="0">请选择原栏目</asp:ListItem></asp:DropDownList>
的全部新闻移到 <asp:DropDownList id="nClassddl" runat="server"><asp:ListItem Value="0">请选择目标栏目</asp:ListItem></asp:DropDownList>
<asp:Button id="ArticleMvOk" runat="server" Text="移动" />
</form>
</body>
</html>
