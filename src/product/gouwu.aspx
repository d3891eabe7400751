<%@ Page Language="C#" AutoEventWireup="true" CodeFile="gouwu.aspx.cs" Inherits="product_gouwu" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<title>购物车</title>
</head>
<body>
<form id="form1" runat="server">
<div>
<h3>购物车</h3>
<p><a href="/Default.aspx">返回首页</a></p>
</div>
</form>
</body>
</html>
