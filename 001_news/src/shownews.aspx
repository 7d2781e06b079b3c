<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.shownews" %>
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
<p>当前位置：<a href="index.aspx">首页</a><%= Navigation %></p>
<h2><%= Title %></h2>
<p>发布者：<a href="memberprofile.aspx<%= Memberid %>"><%= AddUserName %></a> 来源：<a href="<%= SourceUrl %>" target="_blank"><%= Source %></a>
作者：<a href="mailto:<%= AuthorEmail %>"><%= Author %></a> 日期：<%= DataTime %> 点击：<%= Hits %></p>
<div><%= Content %></div>
<p><%= Pagination %></p>
<p>上一篇：<% if (PArticleid > 0) { %><a href="shownews.aspx?newsid=<%= PArticleid %>"><%= PTitle %></a><% } else { %>没有了<% } %><br>
下一篇：<% if (NArticleid > 0) { %><a href="shownews.aspx?newsid=<%= NArticleid %>"><%= NTitle %></a><% } else { %>没有了<% } %></p>
<h3>相关新闻</h3>
<asp:DataList id="CorrelaList" runat="server"><ItemTemplate>
<a href="shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem, "Articleid") %>"><%# Format((string)DataBinder.Eval(Container.DataItem, "Title"), 30) %></a>
(<%# DataBinder.Eval(Container.DataItem, "DateTime", "{0:yyyy-MM-dd}") %> 点击：<%# DataBinder.Eval(Container.DataItem, "Hits") %>)
</ItemTemplate></asp:DataList>
<h3>最新评论 <a href="remark.aspx?id=<%= Articleid %>">查看全部</a></h3>
<asp:DataList id="RemarkList" runat="server"><ItemTemplate>
<%# DataBinder.Eval(Container.DataItem, "MemberName") %> [<%# DataBinder.Eval(Container.DataItem, "Face") %>] <%# DataBinder.Eval(Container.DataItem, "DateTime") %><br>
<%# DataBinder.Eval(Container.DataItem, "RemarkBody") %>
</ItemTemplate></asp:DataList>
<asp:Panel id="CanRemarkPan" runat="server">
<form method="post" action="remark.aspx">
<input type="hidden" name="id" value="<%= Articleid %>">
表情：<select name="face"><option value="微笑">微笑</option><option value="惊讶">惊讶</option><option value="生气">生气</option></select><br>
<textarea name="body" rows="5" cols="50"></textarea><br>
<input type="submit" value="发表评论">
</form>
</asp:Panel>
<%= FootCode %>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a> <asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
