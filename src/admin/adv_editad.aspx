<%@ Page Language="C#" AutoEventWireup="true" CodeFile="adv_editad.aspx.cs" Inherits="admin_adv_editad" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>修改广告</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>修改广告</h3>
        <table>
            <tr><td>标题：</td><td><asp:TextBox ID="ad_title" runat="server" /></td></tr>
            <tr><td>链接：</td><td><asp:TextBox ID="links" runat="server" /></td></tr>
            <tr><td>图片：</td><td><asp:TextBox ID="pic" runat="server" />
                <input type="button" value="上传图片" onclick="window.open('uploadfilepic.aspx?getfrom=form1&amp;getvalue=pic','','width=400,height=150')" /></td></tr>
            <tr><td>类型：</td><td><asp:DropDownList ID="lei" runat="server">
                <asp:ListItem Value="0">0</asp:ListItem>
                <asp:ListItem Value="1">1</asp:ListItem>
            </asp:DropDownList></td></tr>
            <tr><td></td><td><asp:CheckBox ID="shenghe" runat="server" Text="审核" /></td></tr>
            <tr><td></td><td><asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" /> <a href="adv_1.aspx">返回列表</a></td></tr>
        </table>
    </form>
</body>
</html>
