<%@ Page Language="C#" Src="frmOrderEntryAJAX.aspx.cs" Inherits="MF_frmOrderEntryAJAX" %>
