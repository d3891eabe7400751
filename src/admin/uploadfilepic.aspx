<%@ Page Language="C#" AutoEventWireup="true" CodeFile="uploadfilepic.aspx.cs" Inherits="admin_uploadfilepic" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>上传图片</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:FileUpload ID="FileUpload1" runat="server" />
        <asp:Button ID="uploadf" runat="server" Text="上传" OnClick="uploadf_Click" />
    </form>
</body>
</html>
