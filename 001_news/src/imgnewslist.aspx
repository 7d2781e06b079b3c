<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.imgnewslist" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script src="js/menu.js"></script>
<script type="text/javascript"><%= jsSortNav %></script>
</head>
<body>
<%= HeadCode %>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<p><a href="index.aspx">首页</a><asp:Literal id="Navigation" runat="server" /></p>
<table><tr><td valign="top">
<b>栏目</b>
<asp:DataList id="pClassList" runat="server"><ItemTemplate>
<img src="<%# Showfolder(Convert.ToInt32(DataBinder.Eval(Container.DataItem, "Classid"))) %>"> <a href="imgnewslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
<asp:DataList id="cClassList" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_cClass") %>'><ItemTemplate>
&nbsp;&nbsp;<img src="<%# Showfolder(Convert.ToInt32(DataBinder.Eval(Container.DataItem, "Classid"))) %>"> <a href="imgnewslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<b>本周热门</b><%= NoWeekHits %>
<asp:DataList id="WeekHitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
</td><td valign="top">
<b><%= ClassName %></b>
<asp:DataList id="NewsList" runat="server" RepeatColumns="4"><ItemTemplate>
<div class="<%# Fixed((bool)DataBinder.Eval(Container.DataItem, "SortTop")) %>">
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><img src="<%# DataBinder.Eval(Container.DataItem, "TitleImg") %>" width="120" border="0"><br>
<%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a><br>
<%# DataBinder.Eval(Container.DataItem, "Summary") %><br>
点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %>
</div>
</ItemTemplate></asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
</td></tr></table>
<%= FootCode %>
<p><a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
