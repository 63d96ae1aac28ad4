using AppUtilities;
using Xunit;

namespace Brarara.Tests
{
    public class AppStartupTests
    {
        public AppStartupTests()
        {
            ShippedFiles.Use();
        }

        [Fact]
        public void StaticConstructorReadsTheShippedPreferencesAndData()
        {
            // The preferences folder carries the assembly's major.minor version, and the user
            // preferences come from the shipped file.
            Assert.EndsWith(@"\LandaRel Solutions\Brarara\1.0", App.PreferencesPath);
            Assert.Equal("None", App.Preferences[pt.User].Item("User.LastProject"));
            Assert.Equal("ztart", App.ProjectFileExtention);
            Assert.Equal("A", App.ColumnNames[0]);

            // The Move rules come sorted from the embedded resource, ready for BinarySearch.
            Assert.NotEmpty(App.BlockRules);
            for (int i = 1; i < App.BlockRules.Count; i++)
                Assert.True(App.BlockRules[i - 1] < App.BlockRules[i]);

            // The built-in adjacent-cell routes were generated.
            Assert.NotEmpty(App.AdjacentRoutes);
        }
    }
}
