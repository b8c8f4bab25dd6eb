<%@ Page Language="C#" AutoEventWireup="true" Inherits="FormPlugin_CervicalCancer.CervicalCancerForm" %>
<%@ Register TagPrefix="so" Namespace="SecondOpinion" Assembly="SecondOpinion" %>
<%@ Register TagPrefix="fi" Namespace="MediaFuture.Web.FormInput" Assembly="SecondOpinion" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Cervical Cancer Form</title>
</head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <so:ViewDocumentHeader ID="ViewDocumentHeader" runat="server" />

        <asp:Panel ID="pnlRead" runat="server">
            <p>Form type: <asp:Label ID="lblFormType" runat="server" /></p>
            <p>Visit type: <asp:Label ID="lblVisitType" runat="server" /></p>
            <p>Reason for referral: <asp:Label ID="lblReason" runat="server" /></p>
            <p>Gravida: <asp:Label ID="lblGravida" runat="server" /> Para: <asp:Label ID="lblPara" runat="server" /></p>
            <p>HIV status: <asp:Label ID="lblHIVStatus" runat="server" /> On HAART: <asp:Label ID="lblOnHAART" runat="server" /></p>
            <p>Screening result: <asp:Label ID="lblCOLP" runat="server" /></p>
            <p>Comments and additional information: <asp:Label ID="lblCommentsandAdditional" runat="server" /></p>
        </asp:Panel>

        <asp:Panel ID="pnlEdit" runat="server">
            <fi:FormInputField ID="fiFormType" runat="server">
                <p>Form type:</p>
                <asp:RadioButton ID="rbFormTypeNew" runat="server" GroupName="FormType" Text="New" />
                <asp:RadioButton ID="rbFormTypeFollowUp" runat="server" GroupName="FormType" Text="Follow-up" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiVisitType" runat="server">
                <p>Visit type:</p>
                <asp:RadioButton ID="rbVisitTypeInitial" runat="server" GroupName="VisitType" Text="Initial visit" />
                <asp:RadioButton ID="rbVisitTypeNoTreatment" runat="server" GroupName="VisitType" Text="Follow-up, no treatment" />
                <asp:RadioButton ID="rbVisitTypePostBio" runat="server" GroupName="VisitType" Text="Follow-up after biopsy" />
                <asp:RadioButton ID="rbVisitTypePostTreatment" runat="server" GroupName="VisitType" Text="Follow-up after treatment" />
                <asp:RadioButton ID="rbVisitTypeUnscheduled" runat="server" GroupName="VisitType" Text="Unscheduled" />
                <asp:RadioButton ID="rbVisitTypeOther" runat="server" GroupName="VisitType" Text="Other" />
                <asp:TextBox ID="txtVisitTypeOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiReason" runat="server">
                <p>Reason for referral:</p>
                <asp:RadioButton ID="rbReasonUncertAssess" runat="server" GroupName="Reason" Text="Uncertain assessment" />
                <asp:RadioButton ID="rbReasonLesion" runat="server" GroupName="Reason" Text="Lesion too large for cryotherapy" />
                <asp:RadioButton ID="rbReasonSuspicious" runat="server" GroupName="Reason" Text="Suspicious for cancer" />
                <asp:RadioButton ID="rbReasonOther" runat="server" GroupName="Reason" Text="Other" />
                <asp:TextBox ID="txtReasonOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPH" runat="server">
                <p>Pregnancy history:</p>
                Gravida: <asp:TextBox ID="txtGravida" runat="server" />
                Para: <asp:TextBox ID="txtPara" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiPHHIV" runat="server">
                <p>HIV status:</p>
                <asp:RadioButton ID="rbPHHIVPos" runat="server" GroupName="HIVStatus" Text="Positive" />
                <asp:RadioButton ID="rbPHHIVNeg" runat="server" GroupName="HIVStatus" Text="Negative" />
                <asp:RadioButton ID="rbPHHIVUnk" runat="server" GroupName="HIVStatus" Text="Unknown" />
                <asp:Label ID="lblPHHIV" runat="server" Text="On HAART:" />
                <asp:RadioButton ID="rbPHHIVHAARTYes" runat="server" GroupName="OnHAART" Text="Yes" />
                <asp:RadioButton ID="rbPHHIVHAARTNo" runat="server" GroupName="OnHAART" Text="No" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiCOLP" runat="server">
                <p>Screening result:</p>
                <asp:RadioButton ID="rbCOLPClinicalCancer" runat="server" GroupName="COLP" Text="Clinical cancer" />
                <asp:RadioButton ID="rbCOLPVIAPos" runat="server" GroupName="COLP" Text="VIA positive" />
                <asp:RadioButton ID="rbCOLPVIAUncertain" runat="server" GroupName="COLP" Text="VIA uncertain" />
                <asp:RadioButton ID="rbCOLPInadequate" runat="server" GroupName="COLP" Text="Inadequate visualisation" />
                <asp:RadioButton ID="rbCOLPLesionOutTZ" runat="server" GroupName="COLP" Text="Lesion outside transformation zone" />
                <asp:RadioButton ID="rbCOLPASCH" runat="server" GroupName="COLP" Text="ASC-H" />
                <asp:RadioButton ID="rbCOLPHSIL" runat="server" GroupName="COLP" Text="HSIL" />
                <asp:RadioButton ID="rbCOLPAGC" runat="server" GroupName="COLP" Text="AGC" />
                <asp:RadioButton ID="rbCOLPAGCFN" runat="server" GroupName="COLP" Text="AGC favour neoplastic" />
                <asp:RadioButton ID="rbCOLPAIS" runat="server" GroupName="COLP" Text="AIS" />
                <asp:RadioButton ID="rbCOLPSCC" runat="server" GroupName="COLP" Text="SCC" />
                <asp:RadioButton ID="rbCOLPADENOCARCINOMA" runat="server" GroupName="COLP" Text="Adenocarcinoma" />
                <asp:RadioButton ID="rbCOLPLSILx2" runat="server" GroupName="COLP" Text="LSIL x2" />
                <asp:RadioButton ID="rbCOLPASCUSx2" runat="server" GroupName="COLP" Text="ASCUS x2" />
                <asp:RadioButton ID="rbCOLPOther" runat="server" GroupName="COLP" Text="Other" />
                <asp:TextBox ID="txtCOLPOther" runat="server" />
            </fi:FormInputField>
            <fi:FormInputField ID="fiCommentsAdditionalInfo" runat="server">
                <p>Comments and additional information:</p>
                <asp:TextBox ID="txtCommentsAdditionalInfo" runat="server" />
            </fi:FormInputField>
        </asp:Panel>

        <asp:Button ID="btnEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" />
        <asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
        <asp:Button ID="btnNavigate" runat="server" Text="Go to referral" />
        <asp:Button ID="btnOpen" runat="server" Text="Open referral" />
    </form>
</body>
</html>
