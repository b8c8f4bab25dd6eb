<%@ Page Language="C#" AutoEventWireup="true" Inherits="SecondOpinion.SignInPage" %>
<%-- Stand-in of the host's sign-in: a user name alone signs in (SecondOpinion.SignInPage). --%>
<!DOCTYPE html>
<html>
<head><title>Sign in</title></head>
<body>
    <form id="form1" runat="server">
        User name: <asp:TextBox ID="txtUserName" runat="server" />
        <asp:Button ID="btnSignIn" runat="server" Text="Sign in" OnClick="btnSignIn_Click" />
        <asp:Label ID="lblResult" runat="server" />
    </form>
</body>
</html>
