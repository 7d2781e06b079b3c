<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_keyadd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加关键字</title>
</head>
<body>
<form id="KeyAddForm" method="post" runat="server">
关键字：<asp:TextBox id="KeyNameTxt" runat="server" />
<asp:RequiredFieldValidator id="LinkNameValidator" runat="server" ControlToValidate="KeyNameTxt" ErrorMessage="请输入关键字" /><br>
链接地址：<asp:TextBox id="KeyUrlTxt" runat="server" Text="http://" />
<asp:RegularExpressionValidator id="KeyUrlValidator" runat="server" ControlToValidate="KeyUrlTxt" ValidationExpression="https?://\S+" ErrorMessage="网址格式不正确" /><br>
提示文字：<asp:TextBox id="KeyAltTxt" runat="server" /><br>
<asp:Button id="KeyAddBtn" runat="server" Text="添加" />
</form>
</body>
</html>
