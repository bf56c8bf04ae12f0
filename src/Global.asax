<%@ Application Codebehind="Global.asax.cs" Inherits="Fenvoria.MvcApplication" Language="C#" %>
