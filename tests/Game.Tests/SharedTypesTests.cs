using System.Collections.Generic;
using Xunit;

public class SharedTypesTests : GameTest
{
    [Fact]
    public void ChooseObjectWithPercentPicksByWeight()
    {
        var counts = new int[3];
        for (int i = 0; i < 2000; i++) counts[HelperMethods.ChooseObjectWithPercent(new List<int> { 10, 0, 90 })]++;

        Assert.Equal(0, counts[1]);
        Assert.InRange(counts[0], 120, 280);
        Assert.InRange(counts[2], 1720, 1880);
    }
}
