<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.memberreg" %>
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
<form id="RegForm" method="post" runat="server">
<asp:Panel id="AgreePan" runat="server">
<h3>注册协议</h3>
<p>请遵守国家法律法规，不得发表违法、侵权的内容。您发表的文章须经管理员审核后刊登。</p>
<asp:TextBox id="NameTxt" runat="server" Visible="false" />
<a href="memberreg.aspx?Agree=1">同意</a> | <a href="index.aspx">不同意</a>
</asp:Panel>
<asp:Panel id="RegPan" runat="server">
<h3>会员注册</h3>
用户名：<asp:TextBox id="MemberNameTxt" runat="server" />
<asp:RequiredFieldValidator id="MemberNameValidator" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入用户名" /><br>
密码：<asp:TextBox id="MemberPassTxt" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="MemberPassValidator" runat="server" ControlToValidate="MemberPassTxt" ErrorMessage="请输入密码" /><br>
确认密码：<asp:TextBox id="MemberPassOkTxt" runat="server" TextMode="Password" />
<asp:RequiredFieldValidator id="MemberPassOkValidator" runat="server" ControlToValidate="MemberPassOkTxt" ErrorMessage="请再次输入密码" />
<asp:CompareValidator id="MemberPassCompareValidator" runat="server" ControlToValidate="MemberPassOkTxt" ControlToCompare="MemberPassTxt" ErrorMessage="两次输入的密码不一致" /><br>
电子邮箱：<asp:TextBox id="EmailTxt" runat="server" />
<asp:RequiredFieldValidator id="EmailValidator" runat="server" ControlToValidate="EmailTxt" ErrorMessage="请输入电子邮箱" />
<asp:RegularExpressionValidator id="EmailRegularExpressionValidator" runat="server" ControlToValidate="EmailTxt" ValidationExpression="\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮箱格式不正确" />
<asp:CheckBox id="HideEmailChk" runat="server" Text="隐藏邮箱" /><br>
密码提示问题：<asp:TextBox id="QuestionTxt" runat="server" />
<asp:RequiredFieldValidator id="QuestionValidator" runat="server" ControlToValidate="QuestionTxt" ErrorMessage="请输入提示问题" /><br>
问题答案：<asp:TextBox id="AnswerTxt" runat="server" />
<asp:RequiredFieldValidator id="AnswerValidator" runat="server" ControlToValidate="AnswerTxt" ErrorMessage="请输入问题答案" /><br>
会员组：<asp:DropDownList id="GroupDrop" runat="server"><asp:ListItem>普通会员</asp:ListItem></asp:DropDownList><br>
QQ：<asp:TextBox id="QQTxt" runat="server" />
<asp:RegularExpressionValidator id="QQRegularExpressionValidator" runat="server" ControlToValidate="QQTxt" ValidationExpression="\d{5,12}" ErrorMessage="QQ号码为5到12位数字" /><br>
ICQ：<asp:TextBox id="IcqTxt" runat="server" />
<asp:RegularExpressionValidator id="IcqRegularExpressionValidator" runat="server" ControlToValidate="IcqTxt" ValidationExpression="\d{5,12}" ErrorMessage="ICQ号码为5到12位数字" /><br>
MSN：<asp:TextBox id="MsnTxt" runat="server" />
<asp:RegularExpressionValidator id="MsnRegularExpressionValidator" runat="server" ControlToValidate="MsnTxt" ValidationExpression="\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="MSN格式不正确" /><br>
真实姓名：<asp:TextBox id="RealNameTxt" runat="server" /><br>
性别：<asp:RadioButtonList id="SexRadl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow">
<asp:ListItem Value="0">女</asp:ListItem><asp:ListItem Value="1" Selected="True">男</asp:ListItem>
</asp:RadioButtonList><br>
生日：<asp:TextBox id="BirthdayTxt" runat="server" /><br>
照片地址：<asp:TextBox id="PhotoTxt" runat="server" /><br>
血型：<asp:DropDownList id="BloodTypeDrop" runat="server">
<asp:ListItem Value="">保密</asp:ListItem><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>AB</asp:ListItem><asp:ListItem>O</asp:ListItem>
</asp:DropDownList><br>
国家：<asp:TextBox id="CountryTxt" runat="server" /><br>
省份：<asp:TextBox id="ProvinceTxt" runat="server" /><br>
城市：<asp:TextBox id="CityTxt" runat="server" /><br>
电话：<asp:TextBox id="PhoneTxt" runat="server" /><br>
地址：<asp:TextBox id="AddressTxt" runat="server" /><br>
邮编：<asp:TextBox id="PostcodeTxt" runat="server" />
<asp:RegularExpressionValidator id="PostcodeValidator" runat="server" ControlToValidate="PostcodeTxt" ValidationExpression="\d{6}" ErrorMessage="邮编为6位数字" /><br>
职业：<asp:DropDownList id="JobDrop" runat="server">
<asp:ListItem>保密</asp:ListItem><asp:ListItem>学生</asp:ListItem><asp:ListItem>教师</asp:ListItem><asp:ListItem>职员</asp:ListItem><asp:ListItem>其他</asp:ListItem>
</asp:DropDownList><br>
学历：<asp:DropDownList id="EduDrop" runat="server">
<asp:ListItem>保密</asp:ListItem><asp:ListItem>高中</asp:ListItem><asp:ListItem>大专</asp:ListItem><asp:ListItem>本科</asp:ListItem><asp:ListItem>研究生</asp:ListItem>
</asp:DropDownList><br>
毕业学校：<asp:TextBox id="SchoolTxt" runat="server" /><br>
签名：<asp:TextBox id="RemarksTxt" runat="server" TextMode="MultiLine" /><br>
自我介绍：<asp:TextBox id="IntroductionTxt" runat="server" TextMode="MultiLine" /><br>
<asp:Button id="RegBtn" runat="server" Text="注册" />
</asp:Panel>
</form>
<p><a href="index.aspx">返回首页</a> | <a href="mailto:<%= Email %>">联系我们</a></p>
<p><asp:Literal id="CopyRight" runat="server" Visible="false" /></p>
</body>
</html>
