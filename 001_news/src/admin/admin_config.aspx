<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_config" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>网站设置</title>
</head>
<body>
<form id="ConfForm" method="post" runat="server">
网站地址：<asp:TextBox id="NewsUrlTxt" runat="server" />
<asp:RequiredFieldValidator id="NewsNameValidator" runat="server" ControlToValidate="NewsUrlTxt" ErrorMessage="请输入网站地址" /><br>
联系邮箱：<asp:TextBox id="EmailTxt" runat="server" /><br>
网站标志：<asp:TextBox id="LogoTxt" runat="server" /><br>
网站横幅：<asp:TextBox id="BannerTxt" runat="server" /><br>
样式文件：<asp:TextBox id="StyleTxt" runat="server" /><br>
页头广告：<br><FTB:FreeTextBox id="HeadCodeTxt" runat="server" /><br>
页脚广告：<br><FTB:FreeTextBox id="FootCodeTxt" runat="server" /><br>
关于我们：<br><FTB:FreeTextBox id="AboutTxt" runat="server" /><br>
<asp:Button id="ConfBtn" runat="server" Text="保存设置" />
</form>
</body>
</html>
