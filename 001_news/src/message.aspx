<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.message" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title><%= htmlTitle %></title>
<link href="<%= Style %>" rel="stylesheet" type="text/css">
<script src="js/menu.js"></script>
<script><%= jsSortNav %></script>
</head>
<body>
<a href="<%= Url %>"><img src="<%= Logo %>" border="0"></a> <img src="<%= Banner %>" border="0">
<asp:DataList id="NavMenuList" runat="server" RepeatDirection="Horizontal"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "MenuName") %></ItemTemplate></asp:DataList>
<h3>意见反馈</h3>
<asp:DataList id="MessageList" runat="server">
<ItemTemplate>
<p>第<%# Layer-- %>条 <b><%# DataBinder.Eval(Container.DataItem, "Title") %></b>
留言人：<%# DataBinder.Eval(Container.DataItem, "UserName") %> <%# DataBinder.Eval(Container.DataItem, "Email") %><br>
<%# DataBinder.Eval(Container.DataItem, "Content") %></p>
</ItemTemplate>
</asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<form id="MessageForm" method="post" runat="server">
标题：<asp:TextBox id="TitleTxt" runat="server" /><br>
姓名：<asp:TextBox id="UserNameTxt" runat="server" /><br>
邮箱：<asp:TextBox id="EmailTxt" runat="server" />
<asp:RegularExpressionValidator id="EmailRegularExpressionValidator" runat="server" ControlToValidate="EmailTxt" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮箱格式不正确" /><br>
内容：<asp:TextBox id="ContentTxt" runat="server" TextMode="MultiLine" Rows="5" Columns="50" /><br>
<asp:Button id="MessageAddBtn" runat="server" Text="提交留言" />
</form>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
