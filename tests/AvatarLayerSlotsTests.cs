/*
 * Checks the AvatarLayerSlots helpers against layer lists built here: face ordering, trimming to a
 * budget, adding a path once, and putting a whole look on an avatar. Layers tints every entry red
 * so that tests can check which tint survives, and Paths reads the paths back in order.
 */
using System.Collections.Generic;
using System.Linq;
using Il2CppScheduleOne.Core.Avatar;
using WelteNia.AvatarKit;
using Xunit;
using Il2CppLayerList = Il2CppSystem.Collections.Generic.List<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting>;

namespace Inkorporated.Tests;

public class AvatarLayerSlotsTests
{
    private const string None = AvatarLayerSlots.EmptyFacePath;

    private static Il2CppLayerList Layers(params string[] paths)
    {
        Il2CppLayerList list = new();
        foreach (string path in paths) list.Add(new() { layerPath = path, layerTint = Host.Red });
        return list;
    }

    private static string[] Paths(IEnumerable<Il2CppScheduleOne.AvatarFramework.AvatarSettings.LayerSetting> list)
        => list.Select(s => s.layerPath).ToArray();

    [Fact]
    public void OrderFaceLayers_puts_the_first_mouth_and_facial_hair_in_front()
    {
        const string Smile = "Avatar/Layers/Face/Face_Smile", Frown = "Avatar/Layers/Face/Face_Frown";
        const string Beard = "Avatar/Layers/Face/FacialHair_Beard", Stubble = "Avatar/Layers/Face/FacialHair_Stubble";
        Il2CppLayerList mouthOnly = Layers("Eyes", None, "", Smile, Frown);
        Il2CppLayerList beardOnly = Layers(Beard, "Eyes", Stubble);

        AvatarLayerSlots.OrderFaceLayers(mouthOnly);
        AvatarLayerSlots.OrderFaceLayers(beardOnly);

        // The first mouth (Smile) moves to the front and keeps its red tint, while the empty path
        // is dropped. Frown, the second mouth, stays behind Eyes.
        Assert.Equal(new[] { Smile, None, "Eyes", Frown }, Paths(mouthOnly));
        Assert.Equal(Host.Red, mouthOnly[0].layerTint);
        // With no mouth present, None fills the front slot and the first facial hair (Beard)
        // follows it, while Stubble stays in place.
        Assert.Equal(new[] { None, Beard, "Eyes", Stubble }, Paths(beardOnly));
    }

    [Fact]
    public void TrimToBudget_removes_the_lowest_ranked_layers_that_render()
    {
        // Only registered pieces count as rendering, so Slots/Unknown never counts toward a budget
        // and is never removed.
        foreach (string id in new[] { "Slots/A", "Slots/B", "Slots/C", "Slots/D", "Slots/E", "Slots/F" })
            Host.Piece<AvatarObject>(id);
        Dictionary<string, int> ranks = new() { ["Slots/A"] = 1, ["Slots/B"] = 5, ["Slots/C"] = 3, ["Slots/D"] = 4, ["Slots/E"] = 2, ["Slots/F"] = 6 };
        int Rank(string path) => ranks.TryGetValue(path, out int rank) ? rank : 0;
        Il2CppLayerList body = Layers("Slots/A", "Slots/Unknown", "Slots/B", "Slots/C");
        Il2CppLayerList face = Layers("Slots/A", None, "Slots/B", "Slots/C", "Slots/D", "Slots/E", "Slots/F", "Slots/Unknown");

        // The body list has three rendering layers (A, B, C) against a limit of 2. The
        // lowest-ranked one, A with rank 1, is removed and returned, and the others stay in their
        // order.
        var trimmedBody = AvatarLayerSlots.TrimToBudget(body, Rank, max: 2);
        var trimmedFace = AvatarLayerSlots.TrimFaceToBudget(face, Rank);

        Assert.Equal(new[] { "Slots/A" }, Paths(trimmedBody));
        Assert.Equal(new[] { "Slots/Unknown", "Slots/B", "Slots/C" }, Paths(body));
        // From six rendering face layers, the test expects E (rank 2) and then C (rank 3) to be
        // removed in ascending rank. A stays at the front even though its rank is lowest.
        Assert.Equal(new[] { "Slots/E", "Slots/C" }, Paths(trimmedFace));
        Assert.Equal(new[] { "Slots/A", None, "Slots/B", "Slots/D", "Slots/F", "Slots/Unknown" }, Paths(face));
    }

    [Fact]
    public void AddOnce_adds_a_path_only_once()
    {
        Il2CppLayerList list = Layers("Slots/Kept");

        Assert.True(AvatarLayerSlots.AddOnce(list, "Slots/New", Host.Blue));
        // A duplicate path is refused and the first tint (blue) is kept. An empty path is refused
        // too.
        Assert.False(AvatarLayerSlots.AddOnce(list, "Slots/New", Host.Green));
        Assert.False(AvatarLayerSlots.AddOnce(list, "", Host.Green));
        Assert.Equal(new[] { "Slots/Kept", "Slots/New" }, Paths(list));
        Assert.Equal(Host.Blue, list[1].layerTint);
    }

    [Fact]
    public void LoadAndClean_puts_the_look_on()
    {
        Il2CppScheduleOne.AvatarFramework.Avatar avatar = Host.NewAvatar();

        AvatarLayerSlots.LoadAndClean(avatar, Host.Look("Load"));

        // The test expects the look's body piece to end up among the naked objects with a blue
        // tint.
        Assert.Equal(Host.Blue, Host.Tint(avatar.Appearance._nakedObjects, "Load/Body"));
    }
}
