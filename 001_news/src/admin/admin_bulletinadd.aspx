<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_bulletinadd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加公告</title>
</head>
<body>
<form id="BulletinAddForm" method="post" runat="server">
公告标题：<asp:TextBox id="BulletinTitleTxt" runat="server" />
<asp:RequiredFieldValidator id="BulletinTitleValidator" runat="server" ControlToValidate="BulletinTitleTxt" ErrorMessage="请输入公告标题" /><br>
公告内容：<FTB:FreeTextBox id="BulletinBodyTxt" runat="server" />
<asp:RequiredFieldValidator id="BulletinBodyValidator" runat="server" ControlToValidate="BulletinBodyTxt" ErrorMessage="请输入公告内容" /><br>
结束日期：<asp:TextBox id="EndDateTxt" runat="server" /> (如 2030-12-31)<br>
<asp:Button id="BulletinAddBtn" runat="server" Text="添加" />
</form>
</body>
</html>
