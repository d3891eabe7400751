<%@ Page Language="C#" AutoEventWireup="true" CodeFile="huandengpian.aspx.cs" Inherits="js_huandengpian" %>
