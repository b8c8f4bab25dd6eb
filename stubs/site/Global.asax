<%-- Stand-in host site: the application, its start in SecondOpinion.Global (stubs/SecondOpinion/Pages.cs). --%>
<%@ Application Inherits="SecondOpinion.Global" Language="C#" %>
