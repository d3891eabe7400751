<%@ Page Language="C#" AutoEventWireup="true" CodeFile="editproclass.aspx.cs" Inherits="admin_product_editproclass" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>产品分类</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>产品分类（<asp:Label ID="check1" runat="server" />）</h3>
        <p>分类名称：<asp:TextBox ID="classname1" runat="server" MaxLength="50" /></p>
        <p>分类编号：<asp:TextBox ID="classid" runat="server" /></p>
        <p>
            <asp:Button ID="OK1" runat="server" Text="确定" OnClick="OK1_Click" />
            <asp:Button ID="Button1" runat="server" Text="返回" OnClick="Button1_Click" />
        </p>
    </form>
</body>
</html>
