<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.memberlostpass" %>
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
<h3>找回密码</h3>
<form id="NewPassForm" method="post" runat="server">
<asp:Panel id="MemberNamePan" runat="server">用户名：<asp:TextBox id="MemberNameTxt" runat="server" /></asp:Panel>
<asp:Panel id="QuestionPan" runat="server">提示问题：<asp:Label id="QuestionLbl" runat="server" /><br>
问题答案：<asp:TextBox id="AnswerTxt" runat="server" /></asp:Panel>
<asp:Panel id="NewPassPan" runat="server">新密码：<asp:TextBox id="NewPassTxt" runat="server" TextMode="Password" /></asp:Panel>
<asp:Button id="NewPassBtn" runat="server" />
</form>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
