<%@ Page Language="C#" AutoEventWireup="true" CodeFile="shoucang.aspx.cs" Inherits="product_shoucang" %>
<!DOCTYPE html>
<html>
<head>
<meta charset="utf-8">
<title>收藏夹</title>
</head>
<body>
<form id="form1" runat="server">
<div>
<h3>收藏夹</h3>
<p><a href="/Default.aspx">返回首页</a></p>
</div>
</form>
</body>
</html>
