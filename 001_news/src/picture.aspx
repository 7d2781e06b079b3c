<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.picture" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script src="js/menu.js"></script>
<script type="text/javascript"><%= jsSortNav %></script>
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<h3>图片新闻</h3>
<asp:DataList id="ClassList" runat="server"><ItemTemplate>
<b><a href="imgnewslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a></b>
<asp:DataList id="ArticleList" runat="server" RepeatColumns="4" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><img src="<%# DataBinder.Eval(Container.DataItem, "TitleImg") %>" width="120" border="0"><br>
<%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
<%# DataBinder.Eval(Container.DataItem, "DateTime", "{0:yyyy-MM-dd}") %>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
