<%@ Page Language="C#" AutoEventWireup="true" CodeFile="newslist.aspx.cs" Inherits="admin_newslist" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>文章列表</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>文章列表</h3>
        <asp:GridView ID="GridView1" runat="server" AutoGenerateColumns="False" DataKeyNames="id" DataSourceID="listdate1">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" ReadOnly="True" />
                <asp:HyperLinkField HeaderText="标题" DataTextField="titlenew" DataNavigateUrlFields="id" DataNavigateUrlFormatString="editnews.aspx?id={0}" />
                <asp:BoundField DataField="hot" HeaderText="点击" />
                <asp:BoundField DataField="zuozhe" HeaderText="作者" />
                <asp:BoundField DataField="laiyuan" HeaderText="来源" />
                <asp:BoundField DataField="Nkey" HeaderText="关键字" />
                <asp:BoundField DataField="titlecolor" HeaderText="颜色" />
                <asp:CheckBoxField DataField="tuijian" HeaderText="推荐" />
                <asp:CheckBoxField DataField="shenghe" HeaderText="审核" />
                <asp:CommandField HeaderText="操作" ShowEditButton="True" ShowDeleteButton="True" EditText="编辑" UpdateText="更新" CancelText="取消" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="listdate1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>" />
    </form>
</body>
</html>
