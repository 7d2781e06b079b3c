<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.login" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>会员登录</title>
</head>
<body>
<form id="LogForm" method="post" runat="server">
<asp:Panel id="LogoutPan" runat="server">
用户名：<asp:TextBox id="MemberNameTxt" runat="server" />
<asp:RequiredFieldValidator id="MemberNameValidator" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入用户名" /><br>
密　码：<asp:TextBox id="MemberPassTxt" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="MemberPassValidator" runat="server" ControlToValidate="MemberPassTxt" ErrorMessage="请输入密码" /><br>
保存登录：<asp:DropDownList id="KeepLoginDrop" runat="server">
<asp:ListItem Value="0">不保存</asp:ListItem>
<asp:ListItem Value="1">一天</asp:ListItem>
<asp:ListItem Value="2">一周</asp:ListItem>
<asp:ListItem Value="3">一月</asp:ListItem>
<asp:ListItem Value="4">一年</asp:ListItem>
</asp:DropDownList><br>
<asp:Button id="LoginBtn" runat="server" Text="登录" />
<a href="memberreg.aspx">注册</a> <a href="memberlostpass.aspx">忘记密码</a>
</asp:Panel>
<asp:Panel id="LoginPan" runat="server">
欢迎您，<%= MemberName %>！您已发表 <%= MemberAddNum %> 篇文章。<br>
<a href="newsadd.aspx">发表文章</a> <a href="membermodify.aspx">修改资料</a> <a href="logout.aspx">注销</a>
<asp:Panel id="AdminLoginPan" runat="server"><a href="admin/admin_login.aspx" target="_top">管理登录</a></asp:Panel>
</asp:Panel>
</form>
</body>
</html>
