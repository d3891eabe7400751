<%@ Page Language="C#" AutoEventWireup="true" CodeFile="aboulist.aspx.cs" Inherits="admin_help_aboulist" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>单页管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>单页列表</h3>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataKeyNames="id" DataSourceID="SqlDataSource2">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" />
                <asp:HyperLinkField HeaderText="标题" DataTextField="title1" DataNavigateUrlFields="id" DataNavigateUrlFormatString="editabout.aspx?bs={0}" />
                <asp:BoundField DataField="biaoshi" HeaderText="类型" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>" SelectCommand="SELECT [id], [title1], [biaoshi] FROM [help_1] ORDER BY [id]" />
        <h3>添加单页</h3>
        <p>标题：<asp:TextBox ID="biaotext" runat="server" />
            类型：<asp:DropDownList ID="biaoshi" runat="server">
                <asp:ListItem Value="about">关于我们</asp:ListItem>
                <asp:ListItem Value="lxwm">联系我们</asp:ListItem>
                <asp:ListItem Value="khfw">客户服务</asp:ListItem>
                <asp:ListItem Value="gsjj">公司简介</asp:ListItem>
            </asp:DropDownList>
            <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" /></p>
    </form>
</body>
</html>
