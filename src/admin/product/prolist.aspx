<%@ Page Language="C#" AutoEventWireup="true" CodeFile="prolist.aspx.cs" Inherits="admin_product_prolist" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>产品管理</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>产品管理</h3>
        <p>
            <asp:TextBox ID="keywords" runat="server" />
            <asp:DropDownList ID="seclist" runat="server">
                <asp:ListItem Value="1">产品名称</asp:ListItem>
                <asp:ListItem Value="2">产品描述</asp:ListItem>
            </asp:DropDownList>
            <asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" />
        </p>
        <asp:GridView ID="GridView1" runat="server" DataSourceID="datas1" DataKeyNames="id" AutoGenerateColumns="false"
            EmptyDataText="没有产品" OnLoad="GridView1_Load" OnRowCommand="GridView1_RowCommand">
            <Columns>
                <asp:BoundField DataField="id" HeaderText="编号" ReadOnly="true" />
                <asp:HyperLinkField DataTextField="proname" HeaderText="产品名称" DataNavigateUrlFields="id" DataNavigateUrlFormatString="editpro.aspx?id={0}" />
                <asp:BoundField DataField="projiage" HeaderText="价格" />
                <asp:BoundField DataField="hot" HeaderText="点击" />
                <asp:CheckBoxField DataField="shenghe" HeaderText="审核" />
                <asp:CheckBoxField DataField="tuijian" HeaderText="推荐" />
                <asp:BoundField DataField="date1" HeaderText="添加时间" ReadOnly="true" />
                <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" HeaderText="操作" EditText="编辑" UpdateText="更新" CancelText="取消" DeleteText="删除" />
            </Columns>
        </asp:GridView>
        <asp:SqlDataSource ID="datas1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>">
            <%-- 空的 SelectParameters：在 Mono 上，回发时 SqlDataSourceView.LoadViewState 要用这个集合，却不会自己建它 --%>
            <SelectParameters></SelectParameters>
        </asp:SqlDataSource>
    </form>
</body>
</html>
