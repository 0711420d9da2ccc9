<%@ Application Codebehind="Global.asax.cs" Inherits="fenerfikstur.Global" Language="C#" %>
