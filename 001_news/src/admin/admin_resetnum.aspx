<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_resetnum" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>数据统计</title>
</head>
<body>
<table border="1">
<tr><td>公告数量：<%= sState.BulletinNum %></td><td>过期公告：<%= sState.BulletinEnd %></td></tr>
<tr><td>栏目数量：<%= sState.ClassNum %></td><td>图片栏目：<%= sState.ImgClassNum %></td></tr>
<tr><td>关键词数量：<%= sState.KeyNum %></td><td>热门链接：<%= sState.PopMenuNum %></td></tr>
<tr><td>链接数量：<%= sState.LinkNum %></td><td>通过的链接：<%= sState.PassLinkNum %></td></tr>
<tr><td>调查数量：<%= sState.PollNum %></td><td>首页调查：<%= sState.PollIndexNum %></td></tr>
<tr><td>新闻数量：<%= sState.NewsNum %></td><td>图片新闻：<%= sState.ImgNewsNum %></td></tr>
<tr><td>待审新闻：<%= sState.UncheckNewsNum %></td><td>专题数量：<%= sState.TopicNum %></td></tr>
<tr><td>评论数量：<%= sState.RemarkNum %></td><td>留言数量：<%= sState.MessageNum %></td></tr>
<tr><td>用户组数量：<%= sState.GroupNum %></td><td>会员数量：<%= sState.MemberNum %></td></tr>
<tr><td>管理员数量：<%= sState.AdminNum %></td><td>VIP会员：<%= sState.VipNum %></td></tr>
<tr><td>锁定会员：<%= sState.MemberLockNum %></td><td></td></tr>
</table>
</body>
</html>
