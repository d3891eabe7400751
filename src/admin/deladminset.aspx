<%@ Page Language="C#" AutoEventWireup="true" CodeFile="deladminset.aspx.cs" Inherits="admin_deladminset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>修改密码</title>
</head>
<body>
    <form id="form1" runat="server">
    <h4>修改密码（编号 <asp:Label ID="Label4" runat="server"></asp:Label>）</h4>
    <table>
        <tr><td>用户名：</td><td><asp:TextBox ID="master1" runat="server" ReadOnly="True"></asp:TextBox></td></tr>
        <tr><td>新密码：</td><td><asp:TextBox ID="password" runat="server" TextMode="Password"></asp:TextBox></td></tr>
        <tr><td>确认新密码：</td><td><asp:TextBox ID="password1" runat="server" TextMode="Password"></asp:TextBox></td></tr>
        <tr><td colspan="2"><asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" /></td></tr>
    </table>
    <a href="adminset.aspx">返回管理员列表</a>
    </form>
</body>
</html>
