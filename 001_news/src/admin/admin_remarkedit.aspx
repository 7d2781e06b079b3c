<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_remarkedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改评论</title>
</head>
<body>
<p>修改评论 | <a href="admin_remark.aspx">评论管理</a></p>
<form id="RemarkForm" method="post" runat="server">
评论内容：<br><asp:TextBox id="RemarkBodyTxt" runat="server" TextMode="MultiLine" Rows="6" Columns="50" />
<asp:RequiredFieldValidator id="RemarkBodyValidator" runat="server" ControlToValidate="RemarkBodyTxt" ErrorMessage="请输入评论内容" /><br>
<asp:Button id="RemarkEditBtn" runat="server" Text="修改" />
</form>
</body>
</html>
