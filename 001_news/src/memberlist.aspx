<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.memberlist" %>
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
<h3>会员列表</h3>
<p><%= IsAdmin %></p>
<asp:DataGrid id="MemberGrid" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="用户名"><ItemTemplate><a href="memberprofile.aspx?id=<%# DataBinder.Eval(Container.DataItem, "Memberid") %>"><%# DataBinder.Eval(Container.DataItem, "MemberName") %></a><%# DataBinder.Eval(Container.DataItem, "Vip").Equals(true) ? " (VIP)" : "" %><%# DataBinder.Eval(Container.DataItem, "MemberLock").Equals(true) ? " (已冻结)" : "" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="会员组"><ItemTemplate><a href="memberlist.aspx?gid=<%# DataBinder.Eval(Container.DataItem, "Groupid") %>"><%# DataBinder.Eval(Container.DataItem, "GroupName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="性别"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Sex").Equals(true) ? "男" : "女" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="电子邮箱"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "HideEmail").Equals(true) ? "保密" : DataBinder.Eval(Container.DataItem, "Email") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="发表文章"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "AddNum") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="注册日期"><ItemTemplate><%# DataBinder.Eval(Container.DataItem, "AddDate", "{0:d}") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
