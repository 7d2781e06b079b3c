<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_message" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>留言管理</title>
</head>
<body>
<p>留言管理</p>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="MessageGrid" runat="server" AutoGenerateColumns="false" DataKeyField="id">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="MessageChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="Title" HeaderText="标题" />
<asp:BoundColumn DataField="UserName" HeaderText="留言人" />
<asp:BoundColumn DataField="Email" HeaderText="邮箱" />
<asp:BoundColumn DataField="Content" HeaderText="内容" />
<asp:BoundColumn DataField="UserIP" HeaderText="IP" />
</Columns>
</asp:DataGrid>
<asp:Button id="DeleteBtn" runat="server" Text="删除所选" />
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
</form>
</body>
</html>
