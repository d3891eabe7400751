<%@ Page Language="C#" AutoEventWireup="true" CodeFile="adv_1.aspx.cs" Inherits="admin_adv_1" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>广告管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>广告列表</h3>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataKeyNames="id" DataSourceID="SqlDataSource1">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" ReadOnly="True" />
                <asp:BoundField DataField="ad_title" HeaderText="标题" />
                <asp:BoundField DataField="links" HeaderText="链接" />
                <asp:CheckBoxField DataField="lei" HeaderText="类型" />
                <asp:CheckBoxField DataField="shenghe" HeaderText="审核" />
                <asp:CommandField HeaderText="操作" ShowEditButton="True" ShowDeleteButton="True" EditText="编辑" UpdateText="更新" CancelText="取消" DeleteText="删除" />
                <asp:HyperLinkField HeaderText="修改" Text="修改" DataNavigateUrlFields="id" DataNavigateUrlFormatString="adv_editad.aspx?id={0}" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>" />
        <h3>添加广告</h3>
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
            <tr><td></td><td><asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
