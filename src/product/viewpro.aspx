<%@ Page Language="C#" AutoEventWireup="true" CodeFile="viewpro.aspx.cs" Inherits="product_viewpro" %>
