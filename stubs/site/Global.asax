<%@ Application Inherits="SecondOpinion.Global" Language="C#" %>
