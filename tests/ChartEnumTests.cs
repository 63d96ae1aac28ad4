using AppUtilities;
using Xunit;

namespace Brarara.Tests
{
    public class ChartEnumTests
    {
        public ChartEnumTests()
        {
            ShippedFiles.Use();
        }

        [Fact]
        public void AliasNamesReachTheSameBlockNamesModulesAndPreferences()
        {
            // The caller names are aliases, so App's lists (keyed by the defined members) find them,
            // and a pt alias reads the same preferences slot as User.
            Assert.Equal(App.BlockNames[BlockTypes.Math], App.BlockNames[BlockTypes.Calculate]);
            Assert.Equal(App.BlockNames[BlockTypes.ExStart], App.BlockNames[BlockTypes.StartTimer]);
            Assert.Equal(App.ModuleNamesLocalized[ModuleTypes.ComSlot], App.ModuleNamesLocalized[ModuleTypes.ComModule]);
            Assert.Equal(App.Preferences[pt.User].Item("User.LastProject"), App.Preferences[pt.MRUUser].Item("User.LastProject"));
        }
    }
}
