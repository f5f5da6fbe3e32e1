<%@ Control Language="C#" %>
<div class="manageForums">
    <h2><asp:Literal ID="PageTitle" runat="server" /></h2>
    <div class="toolbar"><asp:HyperLink ID="CreateButton" Text="创建论坛" runat="server" /></div>
    <table class="forumList">
        <tr><th>排序</th><th>论坛</th><th>类型</th><th>主题</th><th>帖子</th><th>最新帖子</th><th>可搜索</th><th>激活</th><th>创建日期</th><th>操作</th></tr>
        <asp:Repeater ID="ForumRepeater" runat="server">
            <ItemTemplate>
                <tr class="forum">
                    <td><asp:Literal ID="SortOrder" runat="server" /></td>
                    <td class="sectionName"><asp:Literal ID="Prefix" runat="server" /><asp:HyperLink ID="SectionName" runat="server" /></td>
                    <td><asp:Literal ID="ForumType" runat="server" /></td>
                    <td class="totalThreads"><asp:Literal ID="TotalThreads" runat="server" /></td>
                    <td class="totalPosts"><asp:Literal ID="TotalPosts" runat="server" /></td>
                    <td><asp:Literal ID="MostRecentPostDate" runat="server" /></td>
                    <td><asp:Image ID="IsSearchable" runat="server" /></td>
                    <td><asp:Image ID="IsActive" runat="server" /></td>
                    <td><asp:Literal ID="CreateDate" runat="server" /></td>
                    <td><asp:ImageButton ID="EditButton" CommandName="Edit" runat="server" />
                        <asp:ImageButton ID="DeleteButton" CommandName="Delete" runat="server" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</div>
