using VallaTec;
using Xunit;

/// <summary>The resolver's rules that the jobs rest on, each group on a catalogue of its own.</summary>
public class ResolverTests
{
    private static string Pick(string role, string[] weapons, params string[] preferred)
    {
        Host.Load(System.Array.ConvertAll(weapons, w => "weapon\t" + w + "\t" + w.ToLowerInvariant()));
        return MilitaryAssetResolver.FindWeapon(role, preferred);
    }

    [Fact]
    public void FindWeaponScoresNamesByRoleAndPreference()
    {
        // An exact preferred name counts even when short; a short one never counts as a part.
        Assert.Equal("ak", Pick("special", new[] { "AK47_RIFLE", "AK" }, "AK"));
        Assert.Null(Pick("special", new[] { "XAKX" }, "AK"));
        Assert.Equal("x_long_x", Pick("special", new[] { "X_LONG_X" }, "long"));
        // SCARAB is no SCAR: the penalty words cancel the rifle bonus.
        Assert.Equal("scar_l", Pick("commander", new[] { "SCARAB_CANNON", "SCAR_L" }));
        // Below 45 is no match, and a miss is looked up again rather than cached.
        Assert.Null(Pick("special", new[] { "PISTOL" }));
        Utilities.database.AddWeapon("M16", "service rifle");
        Assert.Equal("service rifle", MilitaryAssetResolver.FindWeapon("special"));
    }

    [Fact]
    public void FindClothingTakesExactNamesFromTheSlotListAndRotates()
    {
        Host.Load(Host.Sample);
        // The sample's "World War helmet 03" is a prop outside the helmet list.
        Assert.Null(MilitaryAssetResolver.FindClothing("helmet", "World War helmet 03"));
        Assert.Equal("PROP_BULLETPROOFVEST001", MilitaryAssetResolver.FindClothing("vest", "tabg VEST 01", "TABG vest 02"));
        Assert.Equal("PROP_BULLETPROOFVEST002", MilitaryAssetResolver.FindClothing("vest", "TABG vest 01", "TABG vest 02"));
        Assert.Equal("PROP_BULLETPROOFVEST001", MilitaryAssetResolver.FindClothing("vest", "TABG vest 01", "TABG vest 02"));
        // The special sets stay apart from the ordinary ones.
        Assert.Equal("PROP_BULLETPROOFVEST001", MilitaryAssetResolver.FindSpecialClothing("vest", "TABG vest 01", "TABG vest 02"));
        Assert.Equal("PROP_BULLETPROOFVEST002", MilitaryAssetResolver.FindSpecialClothing("vest", "TABG vest 01", "TABG vest 02"));
        // Pants are always PROP_PANTS004, whatever is asked for, and nothing when it is missing.
        Assert.Equal("PROP_PANTS004", MilitaryAssetResolver.FindClothing("pants", "TABG pants 03"));
        Assert.Equal("PROP_PANTS004", MilitaryAssetResolver.FindSpecialClothing("pants", "TABG pants 03"));
        Host.Load(Host.Without("PROP_PANTS004"));
        Assert.Null(MilitaryAssetResolver.FindClothing("pants", "TABG pants 03"));
        Assert.Null(MilitaryAssetResolver.FindSpecialClothing("pants", "TABG pants 03"));
    }

    [Fact]
    public void GetExactClothingMatchesTheInternalNameInAnyCase()
    {
        Host.Load(Host.Sample);
        Assert.Equal("PROP_PANTS004", MilitaryAssetResolver.GetExactClothing("prop_pants004").Name);
        Assert.Null(MilitaryAssetResolver.GetExactClothing("PROP_PANTS999"));
    }
}
