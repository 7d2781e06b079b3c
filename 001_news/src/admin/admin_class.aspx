<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_class" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>栏目管理</title>
</head>
<body>
<a href="admin_classadd.aspx">添加栏目</a>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="ClassTable" runat="server" AutoGenerateColumns="false" DataKeyField="Classid">
<Columns>
<asp:TemplateColumn HeaderText="栏目"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"ClassName") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="操作"><ItemTemplate>
<asp:LinkButton id="UpBtn" runat="server" CommandName="OrderUp" Text="上移" CausesValidation="false" />
<asp:LinkButton id="DownBtn" runat="server" CommandName="OrderDown" Text="下移" CausesValidation="false" />
<asp:LinkButton id="DelBtn" runat="server" CommandName="Delete" Text="删除" CausesValidation="false" OnClientClick="return confirm('删除栏目将同时删除其下级栏目和新闻，确定吗？')" />
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
