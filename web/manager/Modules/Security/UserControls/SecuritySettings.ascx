<%@ Control Language="C#" AutoEventWireup="true" Inherits="Modules_Security_UserControls_SecuritySettings" %>
