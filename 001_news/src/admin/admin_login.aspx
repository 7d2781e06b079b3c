<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_login" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
</head>
<body>
<form id="loginfrm" method="post" runat="server">
管理员：<asp:TextBox id="AdminNameTxt" runat="server" />
<asp:RequiredFieldValidator id="AdminNameValidator" runat="server" ControlToValidate="AdminNameTxt" ErrorMessage="请输入管理员名" /><br>
密　码：<asp:TextBox id="AdminPwdTxt" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="AdminPwdValidator" runat="server" ControlToValidate="AdminPwdTxt" ErrorMessage="请输入密码" /><br>
验证码：<asp:TextBox id="ValidateTxt" runat="server" MaxLength="4" /> <img src="validatecode.aspx" alt="验证码">
<asp:RequiredFieldValidator id="ValidateValidator" runat="server" ControlToValidate="ValidateTxt" ErrorMessage="请输入验证码" /><br>
<asp:Button id="LoginBtn" runat="server" Text="登录" />
</form>
<asp:Literal id="CopyRight" runat="server" Visible="false" />
</body>
</html>
