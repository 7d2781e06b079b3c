<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_classedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改栏目</title>
</head>
<body>
<form id="classeditform" method="post" runat="server">
所属栏目：<asp:DropDownList id="aClassddl" runat="server"><asp:ListItem Value="0">作为一级栏目</asp:ListItem></asp:DropDownList><br>
栏目名称：<asp:TextBox id="ClassNameTxt" runat="server" />
<asp:RequiredFieldValidator id="ClassNameValidator" runat="server" ControlToValidate="ClassNameTxt" ErrorMessage="请输入栏目名称" /><br>
横幅地址：<asp:TextBox id="BannerTxt" runat="server" /><br>
<asp:CheckBox id="AddNews" runat="server" Text="不允许会员投稿" />
<asp:CheckBox id="PicClass" runat="server" Text="图片栏目" /><br>
页头代码：<FTB:FreeTextBox id="HeadCodeTxt" runat="server" /><br>
页脚代码：<FTB:FreeTextBox id="FootCodeTxt" runat="server" /><br>
<asp:Button id="ClassEditBtn" runat="server" Text="修改" />
</form>
</body>
</html>
