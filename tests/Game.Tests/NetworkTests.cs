using Xunit;

public class NetworkTests
{
    [Fact]
    public void WriteIntAndReadIntAreBigEndianOverTwoThreeAndFourBytes()
    {
        Assert.Equal(new byte[] { 0x01, 0x02 }, ByteArray.writeInt(0x0102, 2).ToArray());
        Assert.Equal(new byte[] { 0x00, 0x01, 0x02 }, ByteArray.writeInt(0x0102, 3).ToArray());
        Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, ByteArray.writeInt(-2, 4).ToArray());

        ByteArray ba = new ByteArray();
        ba.AddRange(new byte[] { 0x12, 0x34, 0x01, 0x02, 0x03, 0x80, 0x00, 0x00, 0x01 });
        Assert.Equal(0x1234, ByteArray.readInt(ba, 2));
        Assert.Equal(0x010203, ByteArray.readInt(ba, 3));
        Assert.Equal(unchecked((int)0x80000001), ByteArray.readInt(ba, 4));
        Assert.Equal(9, ba.position);
    }

    [Fact]
    public void Long6RoundTripsThroughTextAndComparesByValue()
    {
        MsgBase.Long6 id = 123456789012L;
        Assert.True(MsgBase.Long6.TryParse(id.ToString(), out MsgBase.Long6 parsed));
        Assert.True(parsed == id);
        Assert.False(parsed != id);
        Assert.Equal(-1, (int)(MsgBase.Long6)(-1));
        Assert.False(MsgBase.Long6.TryParse("not a number", out parsed));
    }
}
