<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_articleadd" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>添加新闻</title>
</head>
<body>
<form id="ArticleForm" method="post" runat="server">
栏目：<asp:DropDownList id="aClassddl" runat="server"><asp:ListItem Value="0">请选择栏目</asp:ListItem></asp:DropDownList>
专题：<asp:DropDownList id="Topicddl" runat="server"><asp:ListItem Value="0">不属于任何专题</asp:ListItem></asp:DropDownList><br>
标题：<asp:TextBox id="TitleTxt" runat="server" />
<asp:RequiredFieldValidator id="TitleValidator" runat="server" ControlToValidate="TitleTxt" ErrorMessage="请输入标题" /><br>
摘要：<FTB:FreeTextBox id="SummaryTxt" runat="server" />
<asp:RequiredFieldValidator id="Summaryvalidator" runat="server" ControlToValidate="SummaryTxt" ErrorMessage="摘要不能为空" /><br>
分页：<asp:DropDownList id="Pageddl" runat="server" AutoPostBack="true"><asp:ListItem>第1页</asp:ListItem></asp:DropDownList>
<asp:Button id="PageAdd" runat="server" Text="添加一页" /> <asp:Button id="PageDel" runat="server" Text="删除本页" CausesValidation="false" /><br>
本页标题：<asp:TextBox id="PageTxt" runat="server" />
<asp:RequiredFieldValidator id="PageTxtvalidator" runat="server" ControlToValidate="PageTxt" ErrorMessage="请输入本页标题" /><br>
本页内容：<FTB:FreeTextBox id="PageContent" runat="server" />
<asp:RequiredFieldValidator id="PageContentvalidator" runat="server" ControlToValidate="PageContent" ErrorMessage="请输入本页内容" /><br>
关键字：<asp:TextBox id="NkeyTxt" runat="server" />
<asp:RegularExpressionValidator id="NkeyValidator" runat="server" ControlToValidate="NkeyTxt" ValidationExpression="\S+( \S+)*" ErrorMessage="关键字以一个空格分隔" /><br>
作者：<asp:TextBox id="AuthorTxt" runat="server" /> 作者邮箱：<asp:TextBox id="AuthorEmailTxt" runat="server" /><br>
来源：<asp:TextBox id="SourceTxt" runat="server" /> 来源网址：<asp:TextBox id="SourceUrlTxt" runat="server" /><br>
标题图片：<asp:TextBox id="TitleImgTxt" runat="server" /> <asp:CheckBox id="ImgNewsChk" runat="server" Text="图片新闻" /><br>
<asp:CheckBox id="IndexTopChk" runat="server" Text="首页置顶" /> <asp:CheckBox id="HeadLineChk" runat="server" Text="头条" />
<asp:CheckBox id="SortTopChk" runat="server" Text="栏目置顶" /> <asp:CheckBox id="HighLightChk" runat="server" Text="醒目" />
<asp:CheckBox id="ReMarkChk" runat="server" Text="允许评论" Checked="true" /> <asp:CheckBox id="VipNewsChk" runat="server" Text="VIP新闻" /><br>
<asp:Button id="ArticleAddBtn" runat="server" Text="添加新闻" />
</form>
</body>
</html>
