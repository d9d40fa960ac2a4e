using Xunit;

public class IapManagerTests : FrameworkTest
{
    [Fact]
    public void GemsAreGrantedOnlyWhenTheStoreAnswersPaid()
    {
        NewMain().SetActive(true);
        StatusBar bar = StatusBar();
        Frames(1);

        PurchaseManager.GetInstance().PurchaseByGp("Gems_400", "1");
        Assert.Equal(0, GameData.GetInstance().GetInt("gem"));

        Billing.Store.SetPaid(1);
        PurchaseManager.GetInstance().PurchaseByGp("Gems_400", "1");
        Assert.Equal(400, bar.gem);
        Assert.Equal(400, GameData.GetInstance().GetInt("gem"));
    }
}
