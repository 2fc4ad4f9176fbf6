<%@ Control Language="C#" AutoEventWireup="true" Inherits="Modules_Services_Wizard_PublishGISResource" %>
<%-- The publish wizard builds its own controls (PublishGISResource.ascx.designer.cs). --%>
