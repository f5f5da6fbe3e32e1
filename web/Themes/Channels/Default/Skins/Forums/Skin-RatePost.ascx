<%@ Control Language="C#" %>
<div class="ratePost">
    给这个主题评分：
    <asp:LinkButton ID="RateZero" runat="server" />
    <asp:LinkButton ID="RateOne" runat="server" />
    <asp:LinkButton ID="RateTwo" runat="server" />
    <asp:LinkButton ID="RateThree" runat="server" />
    <asp:LinkButton ID="RateFour" runat="server" />
    <asp:LinkButton ID="RateFive" runat="server" />
</div>
