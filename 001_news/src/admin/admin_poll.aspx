<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_poll" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>调查管理</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="PollGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Voteid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="PollChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="调查标题"><ItemTemplate><a href="admin_polledit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Voteid") %>"><%# DataBinder.Eval(Container.DataItem,"VoteTitle") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="VoteNum" HeaderText="投票数" />
<asp:BoundColumn DataField="Multiple" HeaderText="多选" />
<asp:BoundColumn DataField="inIndex" HeaderText="首页显示" />
<asp:TemplateColumn HeaderText="查看"><ItemTemplate><a href="../pollview.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Voteid") %>" target="_blank">查看</a></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server">首页</asp:HyperLink> <asp:HyperLink id="lnkPrev" runat="server">上一页</asp:HyperLink> <asp:HyperLink id="lnkNext" runat="server">下一页</asp:HyperLink> <asp:HyperLink id="lnkLast" runat="server">尾页</asp:HyperLink>
<asp:Literal id="Pagination" runat="server" /><br>
<asp:Button id="DeleteBtn" runat="server" Text="删除所选" /> <a href="admin_polladd.aspx">添加调查</a>
</form>
</body>
</html>
