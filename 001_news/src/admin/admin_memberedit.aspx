<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.admin_memberedit" %>
<html>
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8">
<title>修改会员</title>
</head>
<body>
<p>修改会员 | <a href="admin_member.aspx">会员列表</a></p>
<form id="MemberEditForm" method="post" runat="server">
用户名：<asp:TextBox id="MemberNameTxt" runat="server" />
<asp:RequiredFieldValidator id="MemberNameValidator" runat="server" ControlToValidate="MemberNameTxt" ErrorMessage="请输入用户名" /><br>
新密码：<asp:TextBox id="MemberPassTxt" runat="server" TextMode="Password" />（不修改请留空）<br>
确认密码：<asp:TextBox id="MemberPassOkTxt" runat="server" TextMode="Password" />
<asp:CompareValidator id="MemberPassCompareValidator" runat="server" ControlToValidate="MemberPassOkTxt" ControlToCompare="MemberPassTxt" ErrorMessage="两次输入的密码不一致" /><br>
电子邮件：<asp:TextBox id="EmailTxt" runat="server" />
<asp:RequiredFieldValidator id="EmailValidator" runat="server" ControlToValidate="EmailTxt" ErrorMessage="请输入电子邮件" />
<asp:RegularExpressionValidator id="EmailRegularExpressionValidator" runat="server" ControlToValidate="EmailTxt" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="邮件格式不正确" />
<asp:CheckBox id="HideEmailChk" runat="server" Text="隐藏邮件" /><br>
密码问题：<asp:TextBox id="QuestionTxt" runat="server" />
<asp:RequiredFieldValidator id="QuestionValidator" runat="server" ControlToValidate="QuestionTxt" ErrorMessage="请输入密码问题" /><br>
问题答案：<asp:TextBox id="AnswerTxt" runat="server" />
<asp:RequiredFieldValidator id="AnswerValidator" runat="server" ControlToValidate="AnswerTxt" ErrorMessage="请输入问题答案" /><br>
用户组：<asp:DropDownList id="GroupDrop" runat="server"><asp:ListItem Value="0">普通会员</asp:ListItem></asp:DropDownList><br>
QQ：<asp:TextBox id="QQTxt" runat="server" />
<asp:RegularExpressionValidator id="QQRegularExpressionValidator" runat="server" ControlToValidate="QQTxt" ValidationExpression="\d{5,12}" ErrorMessage="QQ号码格式不正确" /><br>
ICQ：<asp:TextBox id="IcqTxt" runat="server" />
<asp:RegularExpressionValidator id="IcqRegularExpressionValidator" runat="server" ControlToValidate="IcqTxt" ValidationExpression="\d{5,12}" ErrorMessage="ICQ号码格式不正确" /><br>
MSN：<asp:TextBox id="MsnTxt" runat="server" />
<asp:RegularExpressionValidator id="MsnRegularExpressionValidator" runat="server" ControlToValidate="MsnTxt" ValidationExpression="\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*" ErrorMessage="MSN格式不正确" /><br>
真实姓名：<asp:TextBox id="RealNameTxt" runat="server" /><br>
性别：<asp:RadioButtonList id="SexRadl" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow"><asp:ListItem Value="0">女</asp:ListItem><asp:ListItem Value="1" Selected="True">男</asp:ListItem></asp:RadioButtonList><br>
生日：<asp:TextBox id="BirthdayTxt" runat="server" /><br>
头像：<asp:TextBox id="PhotoTxt" runat="server" /><br>
血型：<asp:DropDownList id="BloodTypeDrop" runat="server"><asp:ListItem Value="">保密</asp:ListItem><asp:ListItem>A</asp:ListItem><asp:ListItem>B</asp:ListItem><asp:ListItem>O</asp:ListItem><asp:ListItem>AB</asp:ListItem></asp:DropDownList><br>
国家：<asp:TextBox id="CountryTxt" runat="server" /><br>
省份：<asp:TextBox id="ProvinceTxt" runat="server" /><br>
城市：<asp:TextBox id="CityTxt" runat="server" /><br>
电话：<asp:TextBox id="PhoneTxt" runat="server" /><br>
地址：<asp:TextBox id="AddressTxt" runat="server" /><br>
邮编：<asp:TextBox id="PostcodeTxt" runat="server" />
<asp:RegularExpressionValidator id="PostcodeValidator" runat="server" ControlToValidate="PostcodeTxt" ValidationExpression="\d{6}" ErrorMessage="邮编格式不正确" /><br>
职业：<asp:DropDownList id="JobDrop" runat="server"><asp:ListItem Value="">保密</asp:ListItem><asp:ListItem>学生</asp:ListItem><asp:ListItem>教师</asp:ListItem><asp:ListItem>工程师</asp:ListItem><asp:ListItem>公务员</asp:ListItem><asp:ListItem>其他</asp:ListItem></asp:DropDownList><br>
学历：<asp:DropDownList id="EduDrop" runat="server"><asp:ListItem Value="">保密</asp:ListItem><asp:ListItem>高中</asp:ListItem><asp:ListItem>大专</asp:ListItem><asp:ListItem>本科</asp:ListItem><asp:ListItem>硕士</asp:ListItem><asp:ListItem>博士</asp:ListItem></asp:DropDownList><br>
毕业学校：<asp:TextBox id="SchoolTxt" runat="server" /><br>
备注：<asp:TextBox id="RemarksTxt" runat="server" TextMode="MultiLine" /><br>
个人简介：<asp:TextBox id="IntroductionTxt" runat="server" TextMode="MultiLine" /><br>
<asp:Button id="EditBtn" runat="server" Text="修改" />
</form>
</body>
</html>
