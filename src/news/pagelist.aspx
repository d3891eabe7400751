<%@ Page Language="C#" AutoEventWireup="true" CodeFile="pagelist.aspx.cs" Inherits="news_pagelist" %>
