<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_group" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>用户组管理</title>
</head>
<body>
<p>用户组管理 | <a href="admin_groupadd.aspx">添加用户组</a></p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="GroupGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Groupid">
<Columns>
<asp:BoundColumn DataField="Groupid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="用户组"><ItemTemplate><a href="admin_groupedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Groupid") %>"><%# DataBinder.Eval(Container.DataItem,"GroupName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="会员数"><ItemTemplate><a href="admin_member.aspx?gid=<%# DataBinder.Eval(Container.DataItem,"Groupid") %>"><%# DataBinder.Eval(Container.DataItem,"MemberNum") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:LinkButton id="DelBtn" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('删除后此组的会员转为普通会员，确定吗？')" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
</form>
</body>
</html>
