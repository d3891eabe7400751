<%@ Page Language="C#" AutoEventWireup="true" CodeFile="login.aspx.cs" Inherits="login" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>管理员登录</title>
</head>
<body>
    <form id="form1" runat="server">
    <table align="center">
        <tr><td colspan="2" align="center"><b>网站后台管理系统</b></td></tr>
        <tr>
            <td>用户名：</td>
            <td><asp:TextBox ID="username1" runat="server"></asp:TextBox></td>
        </tr>
        <tr>
            <td>密　码：</td>
            <td><asp:TextBox ID="password" runat="server" TextMode="Password"></asp:TextBox></td>
        </tr>
        <tr>
            <td>验证码：</td>
            <td><asp:TextBox ID="pagecode" runat="server" Width="60px"></asp:TextBox>
                <img src="../CheckCode.aspx" alt="验证码" /></td>
        </tr>
        <tr>
            <td colspan="2" align="center"><asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" /></td>
        </tr>
    </table>
    </form>
</body>
</html>
