<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Admin_Left.aspx.cs" Inherits="Admin_Admin_Left" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>管理菜单</title>
</head>
<body>
    <form id="form1" runat="server">
    <ul>
        <li>新闻管理
            <ul>
                <li><a href="newclass.aspx" target="main">新闻分类管理</a></li>
                <li><a href="addnews.aspx" target="main">添加新闻</a></li>
                <li><a href="newslist.aspx" target="main">新闻列表</a></li>
            </ul>
        </li>
        <li>产品管理
            <ul>
                <li><a href="product/addproclass.aspx" target="main">产品分类管理</a></li>
                <li><a href="product/addproduct.aspx" target="main">添加产品</a></li>
                <li><a href="product/prolist.aspx" target="main">产品列表</a></li>
            </ul>
        </li>
        <li>网站管理
            <ul>
                <li><a href="adv_1.aspx" target="main">广告管理</a></li>
                <li><a href="help/aboulist.aspx" target="main">单页管理</a></li>
                <li><a href="adminset.aspx" target="main">管理员设置</a></li>
                <li><a href="setup_1.aspx" target="main">网站基本设置</a></li>
            </ul>
        </li>
    </ul>
    <asp:Label ID="Label1" runat="server"></asp:Label>
    </form>
</body>
</html>
