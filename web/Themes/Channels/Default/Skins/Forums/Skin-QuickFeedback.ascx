<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<div id="QuickFeedBack" class="quickFeedback">
    <h3>快速回复</h3>
    <table class="form">
        <tr><th>用户：</th><td><asp:TextBox ID="UserName" runat="server" /></td></tr>
        <tr><th>标题：</th><td><asp:TextBox ID="PostSubject" MaxLength="256" runat="server" /></td></tr>
        <tr><th>内容：</th><td><SBC:Editor ID="PostBody" runat="server" />
            <asp:RequiredFieldValidator ID="PostBodyRequired" ControlToValidate="PostBody" ErrorMessage="请填写回复内容" Display="Dynamic" runat="server" />
            <div class="tips"><asp:Literal ID="MaxLengthPerReplay" runat="server" /></div></td></tr>
        <tr id="VerifyCodeBlock" runat="server" visible="false"><th>验证码：</th><td><asp:TextBox ID="VerifyCode" runat="server" /> <asp:Image ID="VerifyCodeImage" runat="server" />
            <asp:CustomValidator ID="CustomValidatorVerifyCode" ErrorMessage="验证码不正确" Display="Dynamic" runat="server" /></td></tr>
    </table>
    <div class="buttons"><asp:LinkButton ID="FeedbackSaveButton" Text="回复" runat="server" /></div>
</div>
