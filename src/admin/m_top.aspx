<%@ Page Language="C#" AutoEventWireup="true" CodeFile="m_top.aspx.cs" Inherits="admin_m_top" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站后台管理系统</title>
</head>
<body>
    <form id="form1" runat="server">
    <h3>网站后台管理系统</h3>
    </form>
</body>
</html>
