<%@ Page Language="C#" AutoEventWireup="true" CodeFile="prolist.aspx.cs" Inherits="product_prolist" %>
