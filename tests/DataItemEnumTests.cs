/*
 * Checks that aliased DITypes and DISubTypes members resolve to the same entries in App's name and
 * prefix lookups. It also checks that members stored as codes keep their numeric values.
 */
using AppUtilities;
using Xunit;

namespace Brarara.Tests
{
    public class DataItemEnumTests
    {
        public DataItemEnumTests()
        {
            ShippedFiles.Use();
        }

        [Fact]
        public void AliasedDataItemTypesGetTheSameNameAndPrefix()
        {
            // The caller names are aliases, so App's lists (keyed by the DI* members) find them.
            Assert.Equal(App.DINameInvariant[DITypes.DIREGISTER], App.DINameInvariant[DITypes.Register]);
            Assert.Equal(App.DIPrefixInvariant[DITypes.DITMRCNTR], App.DIPrefixInvariant[DITypes.Timer]);
            Assert.Equal(App.DIPrefixLocalized[DITypes.DIAIN], App.DIPrefixLocalized[DITypes.AnalogInput]);
            Assert.Equal(App.DINameLocalized[DITypes.DITCACCUMLATOR], App.DINameLocalized[DITypes.DITIMERCV]);
            Assert.Equal(App.SubTypeNameInvariant[DISubTypes.HrsMinSec], App.SubTypeNameInvariant[DISubTypes.HMS]);
            Assert.Contains(DITypes.Input, App.DITypeList);
        }

        [Fact]
        public void StoredCodesKeepTheirValues()
        {
            // Both names give 0x66, so either one works as a key into App's lists.
            Assert.Equal(0x66, (int)DITypes.DIREGISTER);
            Assert.Equal(0x66, (int)DITypes.Register);
            Assert.Equal(0x70, (int)DITypes.DITIMERTT);
            Assert.Equal(0x78, (int)DITypes.DI_LAST_ITEM);
            // Deleted sits far past the ordinary subtype values.
            Assert.Equal(9999, (int)DISubTypes.Deleted);
            Assert.Equal(4, (int)TCFields.CV);
        }
    }
}
