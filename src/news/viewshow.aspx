<%@ Page Language="C#" AutoEventWireup="true" CodeFile="viewshow.aspx.cs" Inherits="news_viewshow" %>
