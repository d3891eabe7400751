<%@ Page Language="C#" AutoEventWireup="true" CodeFile="setup_1.aspx.cs" Inherits="admin_setup_1" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站基本设置</title>
</head>
<body>
    <form id="form1" runat="server">
    <h4>网站基本设置（编号 <asp:Label ID="Label1" runat="server"></asp:Label>）</h4>
    <table>
        <tr><td>网站LOGO：</td><td><asp:TextBox ID="logo1" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>网站名称：</td><td><asp:TextBox ID="webname" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>网站域名：</td><td><asp:TextBox ID="host1" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>关键字1：</td><td><asp:TextBox ID="keywords1" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>关键字2：</td><td><asp:TextBox ID="keywords2" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>关键字3：</td><td><asp:TextBox ID="keywords3" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>底部版权：</td><td><asp:TextBox ID="foot" runat="server" TextMode="MultiLine" Rows="5" Width="400px"></asp:TextBox></td></tr>
        <tr><td>模板路径：</td><td><asp:TextBox ID="mobanpath" runat="server"></asp:TextBox></td></tr>
        <tr><td>地址：</td><td><asp:TextBox ID="address" runat="server" Width="400px"></asp:TextBox></td></tr>
        <tr><td>邮编：</td><td><asp:TextBox ID="youbian" runat="server"></asp:TextBox></td></tr>
        <tr><td>电话：</td><td><asp:TextBox ID="tel" runat="server"></asp:TextBox></td></tr>
        <tr><td>传真：</td><td><asp:TextBox ID="chuanzhen" runat="server"></asp:TextBox></td></tr>
        <tr><td colspan="2"><asp:Button ID="Button1" runat="server" Text="保存设置" OnClick="Button1_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
