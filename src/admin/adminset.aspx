<%@ Page Language="C#" AutoEventWireup="true" CodeFile="adminset.aspx.cs" Inherits="admin_adminset" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>管理员设置</title>
</head>
<body>
    <form id="form1" runat="server">
    <h4>管理员列表</h4>
    <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataKeyNames="id" DataSourceID="SqlDataSource1">
        <Columns>
            <asp:BoundField DataField="id" HeaderText="编号" ReadOnly="True" />
            <asp:BoundField DataField="admin" HeaderText="用户名" />
            <asp:BoundField DataField="wenti" HeaderText="密码问题" />
            <asp:BoundField DataField="daan" HeaderText="密码答案" />
            <asp:CommandField HeaderText="操作" ShowEditButton="True" ShowDeleteButton="True" EditText="编辑" UpdateText="更新" CancelText="取消" DeleteText="删除" />
            <asp:TemplateField HeaderText="密码">
                <ItemTemplate><a href="deladminset.aspx?id=<%# Eval("id") %>">修改密码</a></ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
    <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>"></asp:SqlDataSource>
    <h4>添加管理员</h4>
    <table>
        <tr><td>用户名：</td><td><asp:TextBox ID="master1" runat="server"></asp:TextBox></td></tr>
        <tr><td>密码：</td><td><asp:TextBox ID="password" runat="server" TextMode="Password"></asp:TextBox></td></tr>
        <tr><td>确认密码：</td><td><asp:TextBox ID="password1" runat="server" TextMode="Password"></asp:TextBox></td></tr>
        <tr><td>密码问题：</td><td><asp:TextBox ID="wenti" runat="server"></asp:TextBox></td></tr>
        <tr><td>密码答案：</td><td><asp:TextBox ID="daan" runat="server"></asp:TextBox></td></tr>
        <tr><td colspan="2"><asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /></td></tr>
    </table>
    </form>
</body>
</html>
