<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_polladd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加调查</title>
</head>
<body>
<form id="PollAddForm" method="post" runat="server">
调查标题：<asp:TextBox id="VoteTitleTxt" runat="server" />
<asp:RequiredFieldValidator id="VoteTitleValidator" runat="server" ControlToValidate="VoteTitleTxt" ErrorMessage="请输入调查标题" /><br>
<asp:CheckBox id="MultipleChk" runat="server" Text="多选" /> <asp:CheckBox id="inIndexChk" runat="server" Text="首页显示" /><br>
调查项目（每行一项）：<br><asp:TextBox id="VoteItemsTxt" runat="server" TextMode="MultiLine" Rows="8" />
<asp:RequiredFieldValidator id="VoteItemsValidator" runat="server" ControlToValidate="VoteItemsTxt" ErrorMessage="请输入调查项目" /><br>
<asp:Button id="PollAddBtn" runat="server" Text="添加" />
</form>
</body>
</html>
