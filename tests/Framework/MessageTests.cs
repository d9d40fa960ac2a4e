using Xunit;

public class MessageTests : GameTest
{
    [Fact]
    public void ObtainReadsTheEnvelopeWithAndWithoutExtra()
    {
        Message time = Message.Obtain(HostMessage(4497, 1, 2, "1765432100000"));
        Assert.Equal(new object[] { 4497, 1, 2, "1765432100000" }, new object[] { time.what, time.arg1, time.arg2, time.extra });
        Message pause = Message.Obtain("{\"what\":12}");
        Assert.Equal(new object[] { 12, 0, 0, null }, new object[] { pause.what, pause.arg1, pause.arg2, pause.extra });
    }
}
