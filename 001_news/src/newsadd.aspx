<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.newsadd" %>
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
<h3>发表文章</h3>
<form id="ArticleForm" method="post" runat="server">
栏目：<asp:DropDownList id="aClassddl" runat="server"><asp:ListItem Value="0">请选择栏目</asp:ListItem></asp:DropDownList>（带×的栏目不能发表）<br>
标题：<asp:TextBox id="TitleTxt" runat="server" />
<asp:RequiredFieldValidator id="TitleValidator" runat="server" ControlToValidate="TitleTxt" ErrorMessage="请输入标题" /><br>
标题图片：<asp:TextBox id="TitleImgTxt" runat="server" />
<asp:CheckBox id="ImgNewsChk" runat="server" Text="图片新闻" /><br>
<asp:CheckBox id="IndexTopChk" runat="server" Text="首页置顶" />
<asp:CheckBox id="HeadLineChk" runat="server" Text="头条" />
<asp:CheckBox id="SortTopChk" runat="server" Text="栏目置顶" />
<asp:CheckBox id="HighLightChk" runat="server" Text="醒目" />
<asp:CheckBox id="ReMarkChk" runat="server" Text="允许评论" Checked="true" /><br>
专题：<asp:DropDownList id="Topicddl" runat="server"><asp:ListItem Value="0">不属于任何专题</asp:ListItem></asp:DropDownList><br>
分页标题：<asp:TextBox id="PageTxt" runat="server" />
<asp:RequiredFieldValidator id="PageTxtvalidator" runat="server" ControlToValidate="PageTxt" ErrorMessage="请输入分页标题" />
<asp:DropDownList id="Pageddl" runat="server" AutoPostBack="true"><asp:ListItem>第1页</asp:ListItem></asp:DropDownList>
<asp:Button id="PageAdd" runat="server" Text="增加一页" />
<asp:Button id="PageDel" runat="server" Text="删除本页" CausesValidation="false" /><br>
内容：<asp:RequiredFieldValidator id="PageContentvalidator" runat="server" ControlToValidate="PageContent" ErrorMessage="请输入内容" /><br>
<FTB:FreeTextBox id="PageContent" runat="server" /><br>
摘要：<asp:RequiredFieldValidator id="Summaryvalidator" runat="server" ControlToValidate="SummaryTxt" ErrorMessage="请输入摘要" /><br>
<FTB:FreeTextBox id="SummaryTxt" runat="server" /><br>
关键字：<asp:TextBox id="NkeyTxt" runat="server" />
<asp:RegularExpressionValidator id="NkeyValidator" runat="server" ControlToValidate="NkeyTxt" ValidationExpression=".{0,50}" ErrorMessage="关键字不能超过50个字" /><br>
作者：<asp:TextBox id="AuthorTxt" runat="server" />
作者邮箱：<asp:TextBox id="AuthorEmailTxt" runat="server" /><br>
来源：<asp:TextBox id="SourceTxt" runat="server" />
来源地址：<asp:TextBox id="SourceUrlTxt" runat="server" /><br>
<asp:Button id="ArticleAddBtn" runat="server" Text="提交文章" />
</form>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
