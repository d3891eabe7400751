<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newclassdate.aspx.cs" Inherits="admin_newclassdate" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>新闻分类</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>新闻分类 <asp:Label ID="check1" runat="server" /></h3>
        <p>上级分类编号：<asp:TextBox ID="classid" runat="server" /></p>
        <p>分类名称：<asp:TextBox ID="classname1" runat="server" MaxLength="50" /></p>
        <p><asp:Button ID="OK1" runat="server" Text="确定" OnClick="OK1_Click" /></p>
    </form>
</body>
</html>
