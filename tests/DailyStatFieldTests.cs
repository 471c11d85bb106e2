/*
 * Checks that a string statistic counts each distinct string once, and that the strings it has
 * seen survive a JSON round trip, so a repeated one added after loading still adds nothing.
 */
using Newtonsoft.Json;
using Xunit;

public class DailyStatFieldTests
{
    [Fact]
    public void StringStatisticCountsDistinctStringsAndKeepsThemThroughSaving()
    {
        var stat = new DailyStatField { statName = DailyStatName.killWithGun };

        stat.AddListValue("Pistol");
        stat.AddListValue("Pistol");
        stat.AddListValue("Rifle");
        var loaded = JsonConvert.DeserializeObject<DailyStatField>(JsonConvert.SerializeObject(stat));
        loaded.AddListValue("Rifle");

        Assert.Equal(2, stat.Value);
        Assert.Equal(2, loaded.Value);
    }
}
