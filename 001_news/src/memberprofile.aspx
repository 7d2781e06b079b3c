<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.memberprofile" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script src="js/menu.js"></script>
<script><%= jsSortNav %></script>
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<h3>会员资料：<%= MemberName %></h3>
<p><%= Photo %></p>
<p>性别：<%= Sex %><br>
生日：<%= Birthday %><br>
电子邮箱：<%= MemberEmail %><br>
QQ：<%= QQ %>　ICQ：<%= ICQ %>　MSN：<%= MSN %><br>
所在地：<%= Location %><br>
登录次数：<%= LogTimes %>　最后登录：<%= LastLog %><br>
发表文章：<%= AddNum %> 篇<br>
自我介绍：<%= Introduction %></p>
<b>发表的文章</b>
<asp:DataList id="NewsList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30, (DateTime)DataBinder.Eval(Container.DataItem, "DateTime"), (bool)DataBinder.Eval(Container.DataItem, "HighLight")) %></a>
(<%# DataBinder.Eval(Container.DataItem, "DateTime", "{0:d}") %> 点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %>)<br>
<%# DataBinder.Eval(Container.DataItem, "Summary") %>
</ItemTemplate></asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<p><a href="memberlist.aspx">会员列表</a> | <a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
