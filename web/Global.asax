<%@ Application Language="C#" Inherits="SpaceBuilder.Components.SBApplication" %>
