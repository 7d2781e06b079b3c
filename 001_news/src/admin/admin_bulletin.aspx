<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_bulletin" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>公告管理</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="BulletinGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Bulletinid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="BulletinChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="公告标题"><ItemTemplate><a href="admin_bulletinedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Bulletinid") %>"><%# DataBinder.Eval(Container.DataItem,"BulletinTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberName" HeaderText="发布人" />
<asp:BoundColumn DataField="AddDate" HeaderText="发布日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:BoundColumn DataField="EndDate" HeaderText="结束日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:TemplateColumn HeaderText="已过期"><ItemTemplate><%# GetEnd(DataBinder.Eval(Container.DataItem,"EndDate")) %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server">首页</asp:HyperLink> <asp:HyperLink id="lnkPrev" runat="server">上一页</asp:HyperLink> <asp:HyperLink id="lnkNext" runat="server">下一页</asp:HyperLink> <asp:HyperLink id="lnkLast" runat="server">尾页</asp:HyperLink>
<asp:Literal id="Pagination" runat="server" /><br>
<asp:Button id="DeleteBtn" runat="server" Text="删除所选" /> <a href="admin_bulletinadd.aspx">添加公告</a>
</form>
</body>
</html>
