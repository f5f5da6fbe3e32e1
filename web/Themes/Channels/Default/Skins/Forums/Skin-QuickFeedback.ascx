<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<div id="QuickFeedBack" class="quickFeedback">
    <h3>快速回复</h3>
    <asp:ValidationSummary ID="Summary" runat="server" ValidationGroup="QuickFeedback" CssClass="validationSummary" />
    <div class="field">作者：<asp:TextBox ID="UserName" runat="server" Columns="20" /></div>
    <div class="field">标题：<asp:TextBox ID="PostSubject" runat="server" Columns="60" MaxLength="200" /></div>
    <div class="field">
        <SBC:Editor ID="PostBody" runat="server" Columns="80" Rows="6" />
        <SBC:RequiredTextValidator ID="PostBodyRequired" runat="server" ControlToValidate="PostBody" ValidationGroup="QuickFeedback" ErrorMessage="请填写内容" Display="Dynamic" EnableClientScript="false">*</SBC:RequiredTextValidator>
        <SBForum:QuoteValidator ID="PostBodyQuote" runat="server" ControlToValidate="PostBody" ValidationGroup="QuickFeedback" ErrorMessage="引用标签 [quote] 与 [/quote] 不配对" Display="Dynamic" EnableClientScript="false">*</SBForum:QuoteValidator>
        <asp:CustomValidator ID="ReplayCustomValidator" runat="server" ValidationGroup="QuickFeedback" Display="Dynamic" EnableClientScript="false">*</asp:CustomValidator>
        <div class="tips"><asp:Literal ID="ReplayWordsCountRestrict" runat="server" /><asp:Literal ID="MaxLengthPerReplay" runat="server" /></div>
    </div>
    <div id="VerifyCodeBlock" runat="server" visible="false" class="field">
        验证码：<asp:TextBox ID="VerifyCode" runat="server" Columns="6" autocomplete="off" />
        <asp:Image ID="VerifyCodeImage" runat="server" AlternateText="验证码" />
        <asp:CustomValidator ID="CustomValidatorVerifyCode" runat="server" ValidationGroup="QuickFeedback" ErrorMessage="验证码不正确" Display="Dynamic" EnableClientScript="false">*</asp:CustomValidator>
    </div>
    <asp:LinkButton ID="FeedbackSaveButton" runat="server" Text="发表回复" ValidationGroup="QuickFeedback" CssClass="button" />
</div>
