<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_key" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>关键字管理</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="KeyGrid" runat="server" AutoGenerateColumns="false" DataKeyField="Keyid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="KeyChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="关键字"><ItemTemplate><a href="admin_keyedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Keyid") %>"><%# DataBinder.Eval(Container.DataItem,"KeyName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="KeyUrl" HeaderText="链接地址" />
<asp:BoundColumn DataField="KeyAlt" HeaderText="提示文字" />
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server">首页</asp:HyperLink> <asp:HyperLink id="lnkPrev" runat="server">上一页</asp:HyperLink> <asp:HyperLink id="lnkNext" runat="server">下一页</asp:HyperLink> <asp:HyperLink id="lnkLast" runat="server">尾页</asp:HyperLink>
<asp:Literal id="Pagination" runat="server" /><br>
<asp:Button id="DeleteBtn" runat="server" Text="删除所选" /> <a href="admin_keyadd.aspx">添加关键字</a>
</form>
</body>
</html>
