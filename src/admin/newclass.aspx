<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newclass.aspx.cs" Inherits="admin_newclass" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>新闻分类管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>新闻分类管理</h3>
        <asp:TreeView ID="treetool" runat="server" ShowLines="true" />
        <p>
            添加大类：<asp:TextBox ID="classname1" runat="server" MaxLength="50" />
            <asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
            <asp:Button ID="Button2" runat="server" Text="取消" OnClick="Button2_Click" />
        </p>
    </form>
</body>
</html>
