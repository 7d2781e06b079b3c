<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.topic" %>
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
<h3>新闻专题</h3>
<asp:DataList id="TopicList" runat="server"><ItemTemplate>
<b><%# DataBinder.Eval(Container.DataItem, "Topic") %></b> <%# DataBinder.Eval(Container.DataItem, "DateTime", "{0:yyyy-MM-dd}") %>
<asp:DataList id="ArticleList" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<h3>本周热门</h3><%= NoWeekHits %>
<asp:DataList id="WeekHitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
