<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.links" %>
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
<h3>友情链接</h3>
<asp:DataGrid id="LinkGrid" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="站点"><ItemTemplate>
<%# GetLogo(DataBinder.Eval(Container.DataItem, "LinkLogo"), DataBinder.Eval(Container.DataItem, "LinkUrl")) %>
<a href="<%# DataBinder.Eval(Container.DataItem, "LinkUrl") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem, "LinkName") %></a>
</ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn HeaderText="简介" DataField="LinkRemark" />
<asp:TemplateColumn HeaderText="提交人"><ItemTemplate>
<a href="memberprofile.aspx?id=<%# DataBinder.Eval(Container.DataItem, "Memberid") %>"><%# DataBinder.Eval(Container.DataItem, "MemberName") %></a>
<%# CanEdit(DataBinder.Eval(Container.DataItem, "MemberName"), DataBinder.Eval(Container.DataItem, "Linkid")) %>
</ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<p><a href="linkadd.aspx">申请链接</a> | <a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
