<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.remark" %>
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
<h3><a href="shownews.aspx?newsid=<%= Articleid %>"><%= Title %></a> 的评论</h3>
<asp:DataList id="RemarkList" runat="server">
<ItemTemplate>
<p>第<%# Layer-- %>楼 <%# DataBinder.Eval(Container.DataItem, "MemberName") %> [<%# DataBinder.Eval(Container.DataItem, "Face") %>] <%# DataBinder.Eval(Container.DataItem, "DateTime") %><br>
<%# DataBinder.Eval(Container.DataItem, "RemarkBody") %></p>
</ItemTemplate>
</asp:DataList>
<p><asp:HyperLink id="lnkFirst" runat="server" Text="首页" /> <asp:HyperLink id="lnkPrev" runat="server" Text="上一页" />
<asp:HyperLink id="lnkNext" runat="server" Text="下一页" /> <asp:HyperLink id="lnkLast" runat="server" Text="尾页" />
<asp:Literal id="Pagination" runat="server" /></p>
<asp:Panel id="CanRemarkPan" runat="server">
<form method="post" action="remark.aspx">
<input type="hidden" name="id" value="<%= Articleid %>">
表情：<select name="face"><option value="微笑">微笑</option><option value="惊讶">惊讶</option><option value="生气">生气</option></select><br>
<textarea name="body" rows="5" cols="50"></textarea><br>
<input type="submit" value="发表评论">
</form>
</asp:Panel>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
