<%@ Page Language="C#" AutoEventWireup="true" CodeFile="m_bottom.aspx.cs" Inherits="admin_m_bottom" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站后台管理系统</title>
</head>
<body>
    <form id="form1" runat="server">
    <asp:Label ID="Label1" runat="server"></asp:Label>
    </form>
</body>
</html>
