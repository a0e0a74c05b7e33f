<%@ Application Codebehind="Global.asax.cs" Inherits="Taps5.MvcApplication" Language="C#" %>
