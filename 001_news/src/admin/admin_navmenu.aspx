<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_navmenu" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>导航菜单</title>
</head>
<body>
<p>导航菜单 | <a href="admin_navmenuadd.aspx">添加菜单</a></p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="NavMenuTable" runat="server" AutoGenerateColumns="false" DataKeyField="Menuid">
<Columns>
<asp:TemplateColumn HeaderText="菜单名称"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"MenuName") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="说明"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"MenuAlt") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="排序"><ItemTemplate><asp:LinkButton id="UpBtn" runat="server" CommandName="OrderUp" Text="上移" /> <asp:LinkButton id="DownBtn" runat="server" CommandName="OrderDown" Text="下移" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:LinkButton id="DelBtn" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('删除菜单将同时删除其子菜单，确定吗？')" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
</form>
</body>
</html>
