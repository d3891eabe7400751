<%@ Page Language="C#" AutoEventWireup="true" CodeFile="addproduct.aspx.cs" Inherits="admin_product_addproduct" ValidateRequest="false" EnableEventValidation="false" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>添加产品</title>
    <script type="text/javascript">
        // 大类改变时向本页取其小类（?parent_id=，答 ",id|名称,..."），填入小类列表
        function loadChild(sel) {
            var child = document.getElementById('dListChild');
            var x = window.XMLHttpRequest ? new XMLHttpRequest() : new ActiveXObject('Microsoft.XMLHTTP');
            x.open('GET', 'addproduct.aspx?parent_id=' + sel.value + '&t=' + new Date().getTime(), true);
            x.onreadystatechange = function () {
                if (x.readyState != 4 || x.status != 200) return;
                child.options.length = 0;
                child.options.add(new Option('选择分类', '0'));
                var rows = x.responseText.split('<')[0].split(',');
                for (var i = 0; i < rows.length; i++) {
                    var p = rows[i].split('|');
                    if (p.length == 2) child.options.add(new Option(p[1], p[0]));
                }
            };
            x.send(null);
        }
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <h3>添加产品</h3>
        <p>产品分类：
            <asp:DropDownList ID="dListParent" runat="server" DataSourceID="SqlDataSource1" DataTextField="class" DataValueField="id" onchange="loadChild(this)" />
            <asp:DropDownList ID="dListChild" runat="server" />
            <asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:ConnectionString %>"
                SelectCommand="SELECT [id], [class] FROM [webpage_proclass] WHERE ([classid1] = 0) ORDER BY [id]" />
        </p>
        <p>产品名称：<asp:TextBox ID="proname" runat="server" MaxLength="100" />
            标题颜色：<asp:DropDownList ID="titlecolor" runat="server">
                <asp:ListItem Value="">默认</asp:ListItem>
                <asp:ListItem Value="#FF0000">红色</asp:ListItem>
                <asp:ListItem Value="#0000FF">蓝色</asp:ListItem>
                <asp:ListItem Value="#008000">绿色</asp:ListItem>
                <asp:ListItem Value="#FF6600">橙色</asp:ListItem>
            </asp:DropDownList></p>
        <p>产品规格：<asp:TextBox ID="proguige" runat="server" /></p>
        <p>产品价格：<asp:TextBox ID="projiage" runat="server" /></p>
        <p>关键字：<asp:TextBox ID="Nkey" runat="server" /></p>
        <p>产品描述：<asp:TextBox ID="miaoshu" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></p>
        <p>产品图片：<asp:FileUpload ID="FileUpload1" runat="server" /></p>
        <p>产品内容：</p>
        <FCKeditorV2:FCKeditor ID="Content" runat="server" />
        <p>其他说明：</p>
        <FCKeditorV2:FCKeditor ID="Content1" runat="server" />
        <p>
            <asp:CheckBox ID="tuijian" runat="server" Text="推荐" />
            <asp:CheckBox ID="shenghe" runat="server" Text="审核" />
            <asp:CheckBox ID="shiping" runat="server" Text="视频" />
        </p>
        <p>
            <asp:Button ID="Button1" runat="server" Text="添加产品" OnClick="Button1_Click" />
            <asp:Label ID="Label1" runat="server" />
        </p>
    </form>
</body>
</html>
