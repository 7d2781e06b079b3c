<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.index" %>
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
<h3>栏目导航</h3>
<asp:DataList id="dlNavList" runat="server"><ItemTemplate>
<a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
<asp:DataList id="cClassList" runat="server" RepeatDirection="Horizontal" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_cClass") %>'><ItemTemplate>
<a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<h3>头条新闻</h3>
<asp:DataList id="HeadLineList" runat="server" />
<asp:DataList id="IndexTopImg" runat="server" RepeatDirection="Horizontal"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><img src="<%# DataBinder.Eval(Container.DataItem, "TitleImg") %>" width="120" height="100" border="0"><br><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList><%= NoPictureTop %>
<asp:DataList id="IndexTopList" runat="server"><ItemTemplate>
<span class="<%# Fixed((bool)DataBinder.Eval(Container.DataItem, "IndexTop")) %>">[<a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a>]
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a></span>
</ItemTemplate></asp:DataList><%= NoTop %>
<h3>图片新闻</h3>
<asp:DataList id="ImgNewsList" runat="server" RepeatDirection="Horizontal" RepeatColumns="4"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><img src="<%# DataBinder.Eval(Container.DataItem, "TitleImg") %>" width="120" height="100" border="0"><br><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 12, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList><%= NoPicture %>
<asp:DataList id="ClassList" runat="server"><ItemTemplate>
<h3><a href="newslist.aspx?cid=<%# DataBinder.Eval(Container.DataItem, "Classid") %>"><%# DataBinder.Eval(Container.DataItem, "ClassName") %></a></h3>
<asp:DataList id="ClassArticleList" runat="server" DataSource='<%# ((System.Data.DataRowView)Container.DataItem).CreateChildView("Relation_Article") %>'><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList>
</ItemTemplate></asp:DataList>
<h3>网站公告</h3>
<asp:DataList id="BulletinList" runat="server"><ItemTemplate>
<a href="bulletin.aspx?id=<%# DataBinder.Eval(Container.DataItem, "Bulletinid") %>"><%# DataBinder.Eval(Container.DataItem, "BulletinTitle") %></a> (<%# DataBinder.Eval(Container.DataItem, "AddDate", "{0:yyyy-MM-dd}") %>)
</ItemTemplate></asp:DataList>
<h3>热门新闻</h3>
<asp:DataList id="HitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 20, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList><%= NoHits %>
<h3>本周热门</h3>
<asp:DataList id="WeekHitsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 20, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
</ItemTemplate></asp:DataList><%= NoWeekHits %>
<h3>网站调查</h3>
<asp:DataList id="VoteList" runat="server"><ItemTemplate>
<form method="post" action="pollview.aspx">
<input type="hidden" name="id" value="<%# DataBinder.Eval(Container.DataItem, "Voteid") %>">
<b><%# DataBinder.Eval(Container.DataItem, "VoteTitle") %></b><br>
<%# DataBinder.Eval(Container.DataItem, "VoteItems") %>
<input type="submit" value="投票"> <a href="pollview.aspx?id=<%# DataBinder.Eval(Container.DataItem, "Voteid") %>">查看结果</a>
</form>
</ItemTemplate></asp:DataList><%= NoVote %>
<asp:CheckBoxList id="VoteChkList" runat="server" /><asp:RadioButtonList id="VoteRdList" runat="server" />
<h3>网站统计</h3>
新闻总数：<%= sState.NewsNum %><br>
图片新闻：<%= sState.ImgNewsNum %><br>
待审新闻：<%= sState.UncheckNewsNum %><br>
注册会员：<%= sState.MemberNum %><br>
新闻专题：<%= sState.TopicNum %>
<h3>友情链接</h3>
<asp:DataList id="LogoList" runat="server" RepeatDirection="Horizontal" RepeatColumns="6"><ItemTemplate>
<%# GetLogo(DataBinder.Eval(Container.DataItem, "LinkLogo"), DataBinder.Eval(Container.DataItem, "LinkName"), DataBinder.Eval(Container.DataItem, "LinkUrl")) %>
</ItemTemplate></asp:DataList>
<%= FootCode %>
<p><a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
