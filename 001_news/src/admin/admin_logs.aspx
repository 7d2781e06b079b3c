<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_logs" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>管理日志</title>
</head>
<body>
<p>管理日志（只能删除两天以前的日志）</p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="LogsGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Logid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="LogChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="MemberName" HeaderText="管理员" />
<asp:BoundColumn DataField="LogContent" HeaderText="操作" />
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
