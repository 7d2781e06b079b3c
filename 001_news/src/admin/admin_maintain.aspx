<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_maintain" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>数据库维护</title>
</head>
<body>
<form id="CompactDBForm" method="post" runat="server">
<p>数据库大小：<%= DataBaseSize %> <asp:Button id="CompactDB" runat="server" Text="压缩数据库" /></p>
<p>网站状态：<%= ViewState["SysState"] %><br>
关闭时显示的信息：<br><asp:TextBox id="MessageTxt" runat="server" TextMode="MultiLine" /><br>
<asp:Button id="CloseBtn" runat="server" /></p>
</form>
</body>
</html>
