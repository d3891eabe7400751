<%@ Page Language="C#" AutoEventWireup="true" CodeFile="editabout.aspx.cs" Inherits="admin_help_editabout" ValidateRequest="false" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>修改单页</title>
</head>
<body>
    <form id="form1" runat="server">
        <h3>修改单页 <asp:Label ID="biaoshi" runat="server" /></h3>
        <table>
            <tr><td>标题：</td><td><asp:TextBox ID="Title" runat="server" /></td></tr>
            <tr><td>图片：</td><td><asp:TextBox ID="pic" runat="server" />
                <input type="button" value="上传图片" onclick="window.open('../uploadfilepic.aspx?getfrom=form1&amp;getvalue=pic','','width=400,height=150')" /></td></tr>
            <tr><td>项目：</td><td><asp:TextBox ID="xiangmu" runat="server" /></td></tr>
            <tr><td>内容：</td><td><FCKeditorV2:FCKeditor ID="Content" runat="server" /></td></tr>
            <tr><td>简介：</td><td><FCKeditorV2:FCKeditor ID="Content2" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="Button2" runat="server" Text="保存" OnClick="Button2_Click" /> <a href="aboulist.aspx">返回列表</a></td></tr>
        </table>
    </form>
</body>
</html>
