<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_member" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>会员列表</title>
</head>
<body>
<p>会员列表 | <a href="admin_member.aspx">全部会员</a> | <a href="admin_memberadd.aspx">添加会员</a></p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="MemberGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Memberid">
<Columns>
<asp:TemplateColumn HeaderText="用户名"><ItemTemplate><a href="admin_memberedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Memberid") %>"><%# Format(DataBinder.Eval(Container.DataItem,"MemberName").ToString(),20) %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="用户组"><ItemTemplate><a href="admin_member.aspx?gid=<%# DataBinder.Eval(Container.DataItem,"Groupid") %>"><%# DataBinder.Eval(Container.DataItem,"GroupName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddDate" HeaderText="注册日期" DataFormatString="{0:d}" />
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"Sex").Equals(true) ? "男" : "女" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="VIP"><ItemTemplate><asp:LinkButton id="VipBtn" runat="server" CommandName="VIP" Text='<%# DataBinder.Eval(Container.DataItem,"Vip").Equals(true) ? "是" : "否" %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="冻结"><ItemTemplate><asp:LinkButton id="LockBtn" runat="server" CommandName="Lock" Text='<%# DataBinder.Eval(Container.DataItem,"MemberLock").Equals(true) ? "已冻结" : "正常" %>' /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="删除"><ItemTemplate><asp:LinkButton id="DelBtn" runat="server" CommandName="Delete" Text="删除" OnClientClick="return confirm('确定删除此会员吗？')" /></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
</form>
<form method="get" action="admin_member.aspx">搜索会员：<input type="text" name="who"> <input type="submit" value="搜索"></form>
</body>
</html>
