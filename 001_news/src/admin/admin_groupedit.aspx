<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_groupedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改用户组</title>
</head>
<body>
<p>修改用户组 | <a href="admin_group.aspx">用户组管理</a></p>
<form id="GroupEditForm" method="post" runat="server">
组名：<asp:TextBox id="GroupNameTxt" runat="server" />
<asp:RequiredFieldValidator id="GroupNameValidator" runat="server" ControlToValidate="GroupNameTxt" ErrorMessage="请输入组名" /><br>
权限：<asp:CheckBox id="ArticleChk" runat="server" Text="新闻管理" />
<asp:CheckBox id="BulletinChk" runat="server" Text="公告管理" />
<asp:CheckBox id="ClassChk" runat="server" Text="栏目管理" />
<asp:CheckBox id="MemberChk" runat="server" Text="会员管理" />
<asp:CheckBox id="LinkChk" runat="server" Text="链接管理" />
<asp:CheckBox id="MaintainChk" runat="server" Text="系统维护" /><br>
<asp:Button id="GroupEditBtn" runat="server" Text="修改" />
</form>
</body>
</html>
