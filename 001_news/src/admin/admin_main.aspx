<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin_main" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>管理首页</title>
</head>
<body>
<p>欢迎您，<%= MemberName %>！<%= AdminLevel %></p>
<table border="1">
<tr><td>服务器系统</td><td><%= ServerOS %></td></tr>
<tr><td>CPU个数</td><td><%= CpuSum %></td></tr>
<tr><td>处理器标识</td><td><%= CpuType %></td></tr>
<tr><td>服务器软件</td><td><%= ServerSoft %></td></tr>
<tr><td>服务器名</td><td><%= MachineName %></td></tr>
<tr><td>域名</td><td><%= ServerName %></td></tr>
<tr><td>物理路径</td><td><%= ServerPath %></td></tr>
<tr><td>CLR版本</td><td><%= ServerNet %></td></tr>
<tr><td>服务器时区</td><td><%= ServerArea %></td></tr>
<tr><td>脚本超时</td><td><%= ServerTimeOut %></td></tr>
<tr><td>系统运行时间</td><td><%= ServerStart %>小时</td></tr>
<tr><td>进程启动时间</td><td><%= PrStart %></td></tr>
<tr><td>进程内存</td><td><%= AspNetN %></td></tr>
<tr><td>进程CPU时间</td><td><%= AspNetCpu %>秒</td></tr>
<tr><td>Session个数</td><td><%= ServerSessions %></td></tr>
<tr><td>Application个数</td><td><%= ServerApp %></td></tr>
<tr><td>Cache个数</td><td><%= ServerCache %></td></tr>
<tr><td>FSO组件</td><td><%= ServerFso %></td></tr>
</table>
<p>系统版本：<asp:Literal id="VersionTxt" runat="server" Visible="false" /></p>
<p>升级公告：<asp:Literal id="Bulletin" runat="server" Visible="false" /></p>
<p>页面执行时间：<%= RunTime %>毫秒</p>
</body>
</html>
