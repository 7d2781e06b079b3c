<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_linkadd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加链接</title>
</head>
<body>
<form id="LinkAddForm" method="post" runat="server">
站点名称：<asp:TextBox id="LinkNameTxt" runat="server" />
<asp:RequiredFieldValidator id="LinkNameValidator" runat="server" ControlToValidate="LinkNameTxt" ErrorMessage="请输入站点名称" />
<asp:CheckBox id="LinkIndexChk" runat="server" Text="首页显示" /><br>
站点网址：<asp:TextBox id="LinkUrlTxt" runat="server" Text="http://" />
<asp:RegularExpressionValidator id="LinkUrlValidator" runat="server" ControlToValidate="LinkUrlTxt" ValidationExpression="https?://\S+" ErrorMessage="网址格式不正确" /><br>
图标地址：<asp:TextBox id="LinkLogoTxt" runat="server" /><br>
站点简介：<asp:TextBox id="LinkRemarkTxt" runat="server" TextMode="MultiLine" Rows="4" />
<asp:RequiredFieldValidator id="LinkRemarkValidator" runat="server" ControlToValidate="LinkRemarkTxt" ErrorMessage="请输入站点简介" /><br>
<asp:Button id="LinkAddBtn" runat="server" Text="添加" />
</form>
</body>
</html>
