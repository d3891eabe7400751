<%@ Page Language="C#" AutoEventWireup="true" CodeFile="Default.aspx.cs" Inherits="admin_Default" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Frameset//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-frameset.dtd">
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>网站后台管理系统</title>
</head>
<frameset rows="60,*,30" frameborder="0" border="0" framespacing="0">
    <frame name="top" src="m_top.aspx" scrolling="no" noresize="noresize" />
    <frameset cols="180,*" frameborder="0" border="0" framespacing="0">
        <frame name="left" src="Admin_Left.aspx" scrolling="auto" noresize="noresize" />
        <frame name="main" src="newssec.aspx" scrolling="auto" />
    </frameset>
    <frame name="bottom" src="m_bottom.aspx" scrolling="no" noresize="noresize" />
</frameset>
</html>
