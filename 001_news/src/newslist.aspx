<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.ArticleList" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script type="text/javascript" src="js/menu.js"></script>
<script type="text/javascript"><%= jsSortNav %></script>
</head>
<body>
<%= HeadCode %>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<p>当前位置：<a href="index.aspx">首页</a><asp:Literal id="Navigation" runat="server" /></p>
<h3>栏目</h3>
<asp:DataList id="pClassList" runat="server"><ItemTemplate>
<img src="<%# Showfolder((int)DataBinder.Eval(Container.DataItem, "Classid")) %>" align="absmiddle"><a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
<asp:DataList id="cClassList" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_cClass") %>'><ItemTemplate>
&nbsp;&nbsp;<img src="<%# Showfolder((int)DataBinder.Eval(Container.DataItem, "Classid")) %>" align="absmiddle"><a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<h3>本周热门</h3>
<asp:DataList id="WeekHitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 20, (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList><%= NoWeekHits %>
<h3><%= ClassName %></h3>
<asp:DataList id="NewsList" runat="server"><ItemTemplate>
<span class="<%# Fixed((bool)DataBinder.Eval(Container.DataItem, "SortTop")) %>"><a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 40, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a></span>
(<%# DataBinder.Eval(Container.DataItem, "DateTime", "{0:yyyy-MM-dd}") %> 点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %>)<br>
<%# DataBinder.Eval(Container.DataItem, "Summary") %>
</ItemTemplate></asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<%= FootCode %>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
