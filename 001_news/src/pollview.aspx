<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.pollview" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<h3><%= PollTitle %></h3>
<form method="post" action="pollview.aspx">
<p><b><%= VoteTitle %></b></p>
<%= ShowVote %>
<p><%= VoteSum %></p>
</form>
<p><%= Thanks %></p>
<p><a href="polls.aspx">所有调查</a> | <a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
