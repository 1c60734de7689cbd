<%@ Control Language="C#" Inherits="UserControls_ClientIdUC" %>
