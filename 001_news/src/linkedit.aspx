<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.linkedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<h3>修改友情链接</h3>
<form id="LinkEditForm" method="post" runat="server">
站点名称：<asp:TextBox id="LinkNameTxt" runat="server" />
<asp:RequiredFieldValidator id="LinkNameValidator" runat="server" ControlToValidate="LinkNameTxt" ErrorMessage="请输入站点名称" /><br>
站点地址：<asp:TextBox id="LinkUrlTxt" runat="server" />
<asp:RegularExpressionValidator id="LinkUrlValidator" runat="server" ControlToValidate="LinkUrlTxt" ValidationExpression="http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?" ErrorMessage="请输入正确的网址" /><br>
站点图标：<asp:TextBox id="LinkLogoTxt" runat="server" /><br>
站点简介：<asp:TextBox id="LinkRemarkTxt" runat="server" TextMode="MultiLine" Rows="4" Columns="40" />
<asp:RequiredFieldValidator id="LinkRemarkValidator" runat="server" ControlToValidate="LinkRemarkTxt" ErrorMessage="请输入站点简介" /><br>
<asp:CheckBox id="LinkIndexChk" runat="server" Text="首页显示" /><br>
<asp:Button id="LinkEditBtn" runat="server" Text="修改" />
</form>
<p><a href="links.aspx">友情链接</a> | <a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
