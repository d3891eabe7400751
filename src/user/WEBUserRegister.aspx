<%@ Page Language="C#" AutoEventWireup="true" CodeFile="WEBUserRegister.aspx.cs" Inherits="user_WEBUserRegister" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<title>用户注册</title>
</head>
<body>
<form id="form1" runat="server">
<div>
<h3>用户注册</h3>
<p><a href="/Default.aspx">返回首页</a></p>
</div>
</form>
</body>
</html>
