<%@ Page Language="C#" AutoEventWireup="true" CodeFile="addnews.aspx.cs" Inherits="admin_addnews" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>添加文章</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>添加文章</h3>
        <table>
            <tr><td>标题：</td><td><asp:TextBox ID="Title" runat="server" Width="400" />
                颜色：<asp:DropDownList ID="titlecolor" runat="server">
                    <asp:ListItem Value="">默认</asp:ListItem>
                    <asp:ListItem Value="#FF0000">红色</asp:ListItem>
                    <asp:ListItem Value="#0000FF">蓝色</asp:ListItem>
                    <asp:ListItem Value="#008000">绿色</asp:ListItem>
                    <asp:ListItem Value="#FF6600">橙色</asp:ListItem>
                    <asp:ListItem Value="#000000">黑色</asp:ListItem>
                </asp:DropDownList></td></tr>
            <tr><td>分类：</td><td>
                <asp:DropDownList ID="ClassId" runat="server" DataSourceID="SqlDataSource1" DataTextField="class" DataValueField="id" AutoPostBack="true" OnSelectedIndexChanged="ClassId_SelectedIndexChanged" />
                <asp:DropDownList ID="ClassId1" runat="server" DataSourceID="SqlDataSource2" DataTextField="class" DataValueField="id" />
                <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>" SelectCommand="SELECT [id], [class] FROM [new_class] where class1=0 ORDER BY [id]" />
                <asp:SqlDataSource ID="SqlDataSource2" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>" />
            </td></tr>
            <tr><td>关键字：</td><td><asp:TextBox ID="Nkey" runat="server" /></td></tr>
            <tr><td>作者：</td><td><asp:TextBox ID="zuozhe" runat="server" /></td></tr>
            <tr><td>来源：</td><td><asp:TextBox ID="laiyuan" runat="server" /></td></tr>
            <tr><td>图片：</td><td><asp:TextBox ID="pic" runat="server" />
                <asp:FileUpload ID="FileUpload1" runat="server" />
                <asp:Button ID="Button1" runat="server" Text="上传" OnClick="Button1_Click" />
                <asp:Label ID="Label2" runat="server" /><br />
                <asp:Image ID="Image1" runat="server" /></td></tr>
            <tr><td>内容：</td><td><FCKeditorV2:FCKeditor ID="Content" runat="server" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="tuijian" runat="server" Text="推荐" />
                <asp:CheckBox ID="shenghe" runat="server" Text="审核" /></td></tr>
            <tr><td></td><td><asp:Button ID="Button2" runat="server" Text="保存" OnClick="Button2_Click" /></td></tr>
        </table>
    </form>
</body>
</html>
