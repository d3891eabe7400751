<%@ Page Language="C#" AutoEventWireup="true" CodeFile="about.aspx.cs" Inherits="help_about" %>
