/*
 * Checks the Util parsers and ProfNameUtil. Number lists accept spaces and negative values,
 * SplitGains keys each group by the text before its colon, and a profile name splits at its
 * underscore. A null sub name gives the bare main name.
 */
using Xunit;

namespace DAX.Tests
{
    public class UtilTests
    {
        [Fact]
        public void Parsing_OfListsGroupsAndProfileNames()
        {
            Assert.Equal(new[] { 1, -2, 3 }, Util.ConvertStringToIntArray("1, -2,3"));
            Assert.Equal(new uint[] { 20, 20000 }, Util.ConvertStringToUIntArray("20,20000"));
            Assert.Equal("3,4", Util.SplitGains("ch_00:1,2;ch_01:3,4")["ch_01"]);

            var name = new ProfNameUtil("game_shooter");
            Assert.Equal((true, "game", "shooter"), (name.HasSubProfile, name.MainName, name.SubName));
            Assert.False(new ProfNameUtil("off").HasSubProfile);
            Assert.Equal("game", new ProfNameUtil("game", null).FullName);
            Assert.Equal("game_user1", new ProfNameUtil("game", "user1").FullName);
        }
    }
}
