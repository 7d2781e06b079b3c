<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.hot" %>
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
<h3>今日热门</h3><%= NoHits %>
<asp:DataList id="HitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
<h3>本周热门</h3><%= NoWeekHits %>
<asp:DataList id="WeekHitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
<h3>栏目热点</h3>
<asp:DataList id="ClassList" runat="server"><ItemTemplate>
<b><a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a></b>
<asp:DataList id="ArticleList" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %> 评论：<%# DataBinder.Eval(Container.DataItem, "RemarkNum") %>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
