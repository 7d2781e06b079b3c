<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_links" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>友情链接</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="LinkGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Linkid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="LinkChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="站点名称"><ItemTemplate><a href="admin_linkedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Linkid") %>"><%# DataBinder.Eval(Container.DataItem,"LinkName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="网址"><ItemTemplate><a href="<%# DataBinder.Eval(Container.DataItem,"LinkUrl") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"LinkUrl") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="图标"><ItemTemplate><%# GetLogo(DataBinder.Eval(Container.DataItem,"LinkLogo"),DataBinder.Eval(Container.DataItem,"LinkUrl")) %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="LinkRemark" HeaderText="简介" />
<asp:TemplateColumn HeaderText="提交人"><ItemTemplate><a href="../memberprofile.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Memberid") %>" target="_blank"><%# DataBinder.Eval(Container.DataItem,"MemberName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="LinkPassed" HeaderText="已审核" />
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server">首页</asp:HyperLink> <asp:HyperLink id="lnkPrev" runat="server">上一页</asp:HyperLink> <asp:HyperLink id="lnkNext" runat="server">下一页</asp:HyperLink> <asp:HyperLink id="lnkLast" runat="server">尾页</asp:HyperLink>
<asp:Literal id="Pagination" runat="server" /><br>
<asp:Button id="LinkChkBtn" runat="server" Text="审核所选" /> <asp:Button id="DeleteBtn" runat="server" Text="删除所选" /> <a href="admin_linkadd.aspx">添加链接</a>
</form>
</body>
</html>
