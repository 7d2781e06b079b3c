<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_remark" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>评论管理</title>
</head>
<body>
<p>评论管理</p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="RemarkGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Remarkid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="RemarkChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="评论"><ItemTemplate><a href="admin_remarkedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Remarkid") %>"><%# DataBinder.Eval(Container.DataItem,"RemarkBody") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="新闻"><ItemTemplate><a href="../shownews.aspx?newsid=<%# DataBinder.Eval(Container.DataItem,"Articleid") %>" target="_blank">查看</a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberName" HeaderText="评论人" />
<asp:BoundColumn DataField="IP" HeaderText="IP" />
<asp:BoundColumn DataField="DateTime" HeaderText="时间" />
</Columns>
</asp:DataGrid>
<asp:Button id="DeleteBtn" runat="server" Text="删除所选" />
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
</form>
</body>
</html>
