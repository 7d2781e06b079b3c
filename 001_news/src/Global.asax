<%@ Application Inherits="news.Global" %>
