<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<div class="createEditPost">
    <h2><asp:Literal ID="PageTile" runat="server" /></h2>
    <asp:ValidationSummary ID="Summary" runat="server" CssClass="validationSummary" />
    <div class="field">
        <label>标题</label>
        <asp:TextBox ID="PostSubject" runat="server" MaxLength="200" Columns="60" />
        <SBC:RequiredTextValidator ID="PostSubjectRequired" runat="server" ControlToValidate="PostSubject" ErrorMessage="请填写标题" Display="Dynamic" EnableClientScript="false">*</SBC:RequiredTextValidator>
    </div>
    <div class="field">
        <label>内容</label>
        <SBC:Editor ID="PostBody" runat="server" Columns="80" Rows="14" />
        <SBC:RequiredTextValidator ID="PostBodyRequired" runat="server" ControlToValidate="PostBody" ErrorMessage="请填写内容" Display="Dynamic" EnableClientScript="false">*</SBC:RequiredTextValidator>
        <SBForum:QuoteValidator ID="PostBodyQuote" runat="server" ControlToValidate="PostBody" ErrorMessage="引用标签 [quote] 与 [/quote] 不配对" Display="Dynamic" EnableClientScript="false">*</SBForum:QuoteValidator>
        <asp:CustomValidator ID="ReplayCustomValidator" runat="server" Display="Dynamic" EnableClientScript="false">*</asp:CustomValidator>
    </div>
    <div id="AdvancedSelect" runat="server" class="advancedSelect">
        <SBForum:StatusDropDownList ID="ThreadStatusDDL" runat="server" Visible="false" />
        <asp:CheckBox ID="IsLocked" runat="server" Text="锁定主题（不允许回复）" Visible="false" />
        <span id="StickyDiv" runat="server" visible="false">置顶：<asp:DropDownList ID="StickyOption" runat="server" Visible="false" /></span>
        <span id="PostAsBlog" runat="server" visible="false"><asp:CheckBox ID="PostToMyBlog" runat="server" Text="同时发布到我的博客" Visible="false" /></span>
    </div>
    <div id="AttachementBlock" runat="server" visible="false" class="attachments">
        <label>附件</label>
        <div class="attachmentFrame" style="height:220px"><asp:Literal ID="AttachmentManager" runat="server" /></div>
    </div>
    <div id="VerifyCodeDiv" runat="server" visible="false" class="field">
        <label>验证码</label>
        <asp:TextBox ID="VerifyCode" runat="server" Columns="6" autocomplete="off" />
        <asp:Image ID="VerifyCodeImage" runat="server" AlternateText="验证码" />
        <asp:CustomValidator ID="CustomValidatorVerifyCode" runat="server" ErrorMessage="验证码不正确" Display="Dynamic" EnableClientScript="false">*</asp:CustomValidator>
    </div>
    <div class="buttons">
        <asp:Button ID="PostButton" runat="server" Text="发 表" />
        <asp:Button ID="CancelButton" runat="server" Text="取 消" CausesValidation="false" />
    </div>
</div>
<script type="text/javascript">
    // 附件框（iframe）把附件的链接或图片插入编辑框的光标处
    window.InsertContentToHtmlEditor = function (html) {
        var box = document.querySelector('textarea[name$="PostBody"]');
        if (!box) return;
        var start = typeof box.selectionStart === 'number' ? box.selectionStart : box.value.length;
        var end = typeof box.selectionEnd === 'number' ? box.selectionEnd : start;
        box.value = box.value.substring(0, start) + html + box.value.substring(end);
        box.focus();
    };
</script>
