<%@ Page Language="C#" AutoEventWireup="false" Inherits="news.admin.validatecode" %>
