<%@ Control Language="C#" %>
<%@ Register TagPrefix="SBC" Namespace="SpaceBuilder.Controls" Assembly="SpaceBuilder.Forums" %>
<script runat="server">
    // 俱乐部的论坛都是普通论坛：类型只作显示，选中其唯一的一项
    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);
        if (ForumType.Items.Count > 0)
            ForumType.Items[0].Selected = true;
    }
</script>
<div class="forumEditor">
    <h2><asp:Literal ID="PageTitle" runat="server" /></h2>
    <SBC:StatusMessage ID="StatusMessage" runat="server" Visible="false" />
    <table class="form">
        <tr><th>论坛组：</th><td><SBForum:ForumGroupsDropDownList ID="ForumGroup" Enabled="false" runat="server"
            SelectedItemValue='<%# SpaceBuilder.Clubs.Components.Clubs.GetClub(SpaceBuilder.Components.SBContext.Current.ClubDomainName).ClubID.ToString() %>' /></td></tr>
        <tr><th>论坛名称：</th><td><asp:TextBox ID="SectionName" MaxLength="128" runat="server" />
            <asp:RequiredFieldValidator ID="SectionNameRequired" ControlToValidate="SectionName" ErrorMessage="请填写论坛名称" Display="Dynamic" runat="server" /></td></tr>
        <tr><th>论坛类型：</th><td><SBForum:ForumTypeRadioButtonList ID="ForumType" Enabled="false" runat="server" /></td></tr>
        <tr><th>说明：</th><td><asp:TextBox ID="Description" TextMode="MultiLine" Rows="3" runat="server" /></td></tr>
        <tr><th>允许搜索：</th><td><SBC:YesNoRadioButtonList ID="IsSearchable" runat="server" /></td></tr>
        <tr><th>激活：</th><td><SBC:YesNoRadioButtonList ID="IsActive" runat="server" /></td></tr>
        <tr><th>允许匿名发帖：</th><td><SBC:YesNoRadioButtonList ID="IsAllowAnonymousPosting" runat="server" /></td></tr>
        <tr><th>排序号：</th><td><asp:TextBox ID="SortOrder" MaxLength="9" runat="server" />
            <asp:RequiredFieldValidator ID="SortOrderRequired" ControlToValidate="SortOrder" ErrorMessage="请填写排序号" Display="Dynamic" runat="server" />
            <asp:RegularExpressionValidator ID="SortOrderNumber" ControlToValidate="SortOrder" ValidationExpression="-?\d{1,9}" ErrorMessage="排序号须为整数" Display="Dynamic" runat="server" /></td></tr>
    </table>
    <div class="buttons"><asp:LinkButton ID="SaveButton" Text="保存" runat="server" /> <asp:LinkButton ID="CancelButton" Text="取消" CausesValidation="false" runat="server" /></div>
</div>
