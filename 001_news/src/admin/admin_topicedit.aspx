<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_topicedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改专题</title>
</head>
<body>
<form id="TopicEditForm" method="post" runat="server">
专题名称：<asp:TextBox id="TopicTxt" runat="server" />
<asp:RequiredFieldValidator id="TopicValidator" runat="server" ControlToValidate="TopicTxt" ErrorMessage="请输入专题名称" /><br>
<asp:Button id="TopicEditBtn" runat="server" Text="修改" />
</form>
</body>
</html>
