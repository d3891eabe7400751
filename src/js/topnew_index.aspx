<%@ Page Language="C#" AutoEventWireup="true" CodeFile="topnew_index.aspx.cs" Inherits="js_topnew_index" %>
