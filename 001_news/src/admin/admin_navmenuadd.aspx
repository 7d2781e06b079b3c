<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_navmenuadd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加菜单</title>
</head>
<body>
<p>添加菜单 | <a href="admin_navmenu.aspx">导航菜单</a></p>
<form id="MenuAddForm" method="post" runat="server">
所属菜单：<asp:DropDownList id="MenuTypeDrop" runat="server"><asp:ListItem Value="0">主菜单</asp:ListItem></asp:DropDownList><br>
菜单名称：<asp:TextBox id="MenuNameTxt" runat="server" />
<asp:RequiredFieldValidator id="MenuNameValidator" runat="server" ControlToValidate="MenuNameTxt" ErrorMessage="请输入菜单名称" /><br>
链接地址：<asp:TextBox id="MenuUrlTxt" runat="server" />
<asp:RequiredFieldValidator id="MenuUrlValidator" runat="server" ControlToValidate="MenuUrlTxt" ErrorMessage="请输入链接地址" /><br>
说明：<asp:TextBox id="MenuAltTxt" runat="server" /><br>
<asp:Button id="MenuAddBtn" runat="server" Text="添加" />
</form>
</body>
</html>
