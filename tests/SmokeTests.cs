using Quest.Toad.Trl;
using Xunit;

namespace Quest.Toad.Teradata.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Databases()
        {
            Assert.Equal(2, ((SqlTrl)Plugin.Connect().SchemaTrl).FastTable.Rows.Count);
        }
    }
}
