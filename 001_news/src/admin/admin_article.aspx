<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_article" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>新闻列表</title>
</head>
<body>
<form id="TableForm" method="post" runat="server">
<asp:DataGrid id="ArticleTable" runat="server" AutoGenerateColumns="false" DataKeyField="Articleid">
<Columns>
<asp:TemplateColumn HeaderText="选择"><ItemTemplate><asp:CheckBox id="ArticleChk" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="标题"><ItemTemplate><a href='admin_articleedit.aspx?id=<%# DataBinder.Eval(Container.DataItem,"Articleid") %>&amp;nc=true'><%# Format(DataBinder.Eval(Container.DataItem,"Title").ToString(),20) %></a><%# Convert.ToBoolean(DataBinder.Eval(Container.DataItem,"ImgNews"))?"[图]":"" %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="栏目"><ItemTemplate><a href='admin_article.aspx?cid=<%# DataBinder.Eval(Container.DataItem,"Classid") %>'><%# DataBinder.Eval(Container.DataItem,"ClassName") %></a></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="时间"><ItemTemplate><%# DataBinder.Eval(Container.DataItem,"DateTime","{0:yyyy-MM-dd}") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /><br>
<asp:Button id="DeleteBtn" runat="server" Text="删除" />
<asp:DropDownList id="aClassddl" runat="server"><asp:ListItem Value="0">转移到栏目</asp:ListItem></asp:DropDownList>
<asp:Button id="ChangeClassBtn" runat="server" Text="转移" />
</form>
<form method="get" action="admin_article.aspx">
标题关键字：<input type="text" name="keyword"> <input type="submit" value="搜索">
</form>
</body>
</html>
