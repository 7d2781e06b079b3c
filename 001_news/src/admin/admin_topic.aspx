<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_topic" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>专题管理</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="TopicGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Topicid">
<Columns>
<asp:BoundColumn DataField="Topicid" HeaderText="编号" />
<asp:TemplateColumn HeaderText="专题名称"><ItemTemplate><a href="admin_topicedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Topicid") %>"><%# DataBinder.Eval(Container.DataItem,"Topic") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="DateTime" HeaderText="添加日期" DataFormatString="{0:yyyy-MM-dd}" />
<asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="操作" />
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server">首页</asp:HyperLink> <asp:HyperLink id="lnkPrev" runat="server">上一页</asp:HyperLink> <asp:HyperLink id="lnkNext" runat="server">下一页</asp:HyperLink> <asp:HyperLink id="lnkLast" runat="server">尾页</asp:HyperLink>
<asp:Literal id="Pagination" runat="server" /><br>
<a href="admin_topicadd.aspx">添加专题</a>
</form>
</body>
</html>
