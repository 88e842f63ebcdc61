/*
 * xUnit tests of GraphicCard, each built over the NvApi stub and R0's shared static memory. Card
 * reloads the signature bytes before every construction, passing csm as the protection flag.
 * Because Load with false also clears protection, a test starting without CSM does not inherit
 * protection set by an earlier test. The tests check the card's properties and its public check
 * methods.
 */
using System.Collections.Generic;
using Library.Hardware;
using Library.Model.ResizableBar;
using ManagedNvApi;
using Xunit;

// All tests share R0's simulated memory, so they stay in this one class and run one at a time.
public class GraphicCardTests
{
    /// <summary>
    /// The assertions show that the default ID 0x38983842 gives SVID 0x3842 from its low 16 bits
    /// and SSID 0x3898 from its high 16 bits.
    /// </summary>
    private static GraphicCard Card(uint? subSystemId = 0x38983842, bool csm = false)
    {
        // The VBIOS signature at 0xC0000 is write-protected only when CSM shadows it.
        R0.Load(0xC0000, new byte[] { 0x55, 0xAA }, csm);
        return new GraphicCard(new NvApi { FullName = "NVIDIA GeForce RTX 3080", VbiosVersion = "94.02.42.c0.17", SubSystemId = subSystemId });
    }

    [Fact]
    public void ConstructorReadsFirstGpuAndDecidesReadiness()
    {
        var card = Card();

        // The expected values drop the leading "NVIDIA " and uppercase the version, so "c0"
        // becomes "C0".
        Assert.Equal("GeForce RTX 3080", card.ModelName);
        Assert.Equal("94.02.42.C0.17", card.BIOSVersion);
        Assert.Equal(0x3842, card.SVID);
        Assert.Equal(0x3898, card.SSID);
        Assert.True(card.IsJALNOVEX);
        Assert.True(card.IsModelSupport);
        Assert.Equal(BIOS_CATEGORY.Normal, card.Category);
        Assert.Equal(new List<BIOS_CATEGORY> { BIOS_CATEGORY.Normal, BIOS_CATEGORY.OC }, card.Categorys);
        Assert.False(card.IsCSM);
        Assert.True(card.IsReady);
    }

    [Fact]
    public void WriteProtectedSignatureMeansCsmAndNotReady()
    {
        // This is the same card as the ready one, and only the protection differs, so the lost
        // readiness comes from CSM.
        var card = Card(csm: true);

        Assert.True(card.IsCSM);
        Assert.False(card.IsReady);
    }

    [Fact]
    public void FailedPciIdentifiersLeaveIdentityDefaults()
    {
        // The failed PCI query leaves SSID at 0 while the version is still read, and Categorys
        // stays null rather than empty.
        var card = Card(subSystemId: null);

        Assert.Equal("94.02.42.C0.17", card.BIOSVersion);
        Assert.Equal(0, card.SSID);
        Assert.False(card.IsModelSupport);
        Assert.False(card.IsReady);
        Assert.Null(card.Categorys);
    }

    [Fact]
    public void CheckJALNOVEXMatchesOnlyItsVendorId()
    {
        var card = Card();

        Assert.True(card.CheckJALNOVEX(0x3842));
        Assert.False(card.CheckJALNOVEX(0x1043));
    }

    [Fact]
    public void CheckModelSupportWithAndWithoutCategory()
    {
        var card = Card();

        Assert.True(card.CheckModelSupport(0x3898));
        Assert.False(card.CheckModelSupport(0x1234));
        Assert.True(card.CheckModelSupport(0x3898, BIOS_CATEGORY.OC));
        Assert.False(card.CheckModelSupport(0x3898, BIOS_CATEGORY.LN2));
    }

    [Fact]
    public void CheckCategoryFindsListedBuildIgnoringCaseAndFallsBackToNormal()
    {
        var card = Card();

        // The lowercase "c5" still matches the listed build, while the unlisted "C6" falls back to
        // Normal.
        Assert.Equal(BIOS_CATEGORY.OC, card.CheckCategory(0x3898, "94.02.26.88.c5"));
        Assert.Equal(BIOS_CATEGORY.Normal, card.CheckCategory(0x3898, "94.02.26.88.C6"));
    }

    [Fact]
    public void GetCategoryListsTableCategoriesInOrder()
    {
        var card = Card();

        Assert.Equal(new List<BIOS_CATEGORY> { BIOS_CATEGORY.Normal, BIOS_CATEGORY.OC, BIOS_CATEGORY.LN2 }, card.GetCategory(0x3998));
        // An unknown SSID gives an empty list here, unlike the null Categorys that follows a
        // failed PCI query.
        Assert.Empty(card.GetCategory(0x1234));
    }

    [Fact]
    public void CheckBIOSSupportNeedsTheLowestMinimumOfAKnownSsid()
    {
        var card = Card();

        // 0x3898 lists Normal 94.02.42.C0.04 and OC 94.02.42.80.FC.
        Assert.True(card.CheckBIOSSupport(0x3898, "94.02.42.80.FC"));
        // FB is just below the lowest minimum, FC; an unknown SSID fails even with the version
        // that passes for the real card, and a null version returns false instead of throwing.
        Assert.False(card.CheckBIOSSupport(0x3898, "94.02.42.80.FB"));
        Assert.False(card.CheckBIOSSupport(0x1234, "94.02.42.C0.17"));
        Assert.False(card.CheckBIOSSupport(0x3898, null));
    }
}
