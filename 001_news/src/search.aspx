<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.search" %>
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
<form action="search.aspx" method="get">
<input type="text" name="keyword">
<select name="where"><option value="title">标题</option><option value="content">内容</option><option value="author">作者</option></select>
<select name="cid"><option value="0">所有栏目</option><%= SelectClass %></select>
<input type="submit" value="搜索">
</form>
<p><%= ArticleSearch %></p>
<asp:DataList id="NewsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime")) %></a>
点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %><br>
<%# DataBinder.Eval(Container.DataItem, "Summary") %>
</ItemTemplate></asp:DataList>
<p><asp:Literal id="Pagination" runat="server" /></p>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
