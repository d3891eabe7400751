<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newssec.aspx.cs" Inherits="admin_newssec" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站后台管理系统</title>
</head>
<body>
    <form id="form1" runat="server">
    <p>欢迎使用网站后台管理系统，请从左边的菜单选择要管理的项目。</p>
    </form>
</body>
</html>
