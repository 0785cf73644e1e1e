/*
 * Exercises AvatarLook against pieces and avatars built by Host. The tests apply a look and read
 * tints and height back from the appearance, snapshot a look and restore it after previews, and
 * read the applied look back as settings. They also resolve ids through the library, Resources or
 * a last path segment, and clone a piece under a new id with another texture. Each test uses its
 * own id prefix because the library and AvatarLook's caches are static and shared, which is also
 * why Host turns off parallel test runs.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Il2CppScheduleOne.Avatar;
using Il2CppScheduleOne.AvatarFramework;
using Il2CppScheduleOne.Core.Avatar;
using UnityEngine;
using WelteNia.AvatarKit;
using Xunit;
using AvatarLayer = Il2CppScheduleOne.Core.Avatar.AvatarLayer;

namespace Inkorporated.Tests;

public class AvatarLookTests
{
    [Fact]
    public void Apply_puts_the_look_on_the_avatar()
    {
        Avatar avatar = Host.NewAvatar();

        Assert.True(AvatarLook.Apply(avatar, Host.Look("Apply")));

        AvatarAppearance appearance = avatar.Appearance;
        // Tint returns the first colour of the piece with that id, so hair, face and body must
        // land among the naked objects in their own colours.
        Assert.Equal(Host.Red, Host.Tint(appearance._nakedObjects, "Apply/Hair"));
        Assert.Equal(Host.Green, Host.Tint(appearance._nakedObjects, "Apply/Face"));
        Assert.Equal(Host.Blue, Host.Tint(appearance._nakedObjects, "Apply/Body"));
        // The accessory goes among the worn objects only, as the null check on the naked list
        // confirms.
        Assert.Equal(Host.Red, Host.Tint(appearance._wornObjects, "Apply/Hat"));
        Assert.Null(Host.Tint(appearance._nakedObjects, "Apply/Hat"));
        // The look's height of 0.8 is applied scaled by 1.875, giving 1.5. CaptureSettings later
        // divides that back out to 0.8.
        Assert.Equal(0.8f * 1.875f, appearance.AppliedNakedAppearance.Height);
        Assert.False(AvatarLook.Apply(avatar, null));
    }

    [Fact]
    public void Restore_puts_the_captured_look_back_each_time()
    {
        Avatar avatar = Host.NewAvatar();
        AvatarLook.Apply(avatar, Host.Look("Undo"));
        // The snapshot is taken after Undo was applied, so restoring must bring back Undo's pieces
        // rather than a bare avatar.
        AvatarLook.Snapshot shot = AvatarLook.Capture(avatar);
        AvatarSettings preview = Host.Look("Preview");

        // Running twice shows that a restore leaves the snapshot usable for another restore.
        for (int i = 0; i < 2; i++)
        {
            AvatarLook.Apply(avatar, preview);
            Assert.True(AvatarLook.Restore(avatar, shot));
            AvatarAppearance appearance = avatar.Appearance;
            Assert.Equal(Host.Blue, Host.Tint(appearance._nakedObjects, "Undo/Body"));
            Assert.Equal(Host.Red, Host.Tint(appearance._wornObjects, "Undo/Hat"));
            Assert.Null(Host.Tint(appearance._nakedObjects, "Preview/Body"));
            Assert.Null(Host.Tint(appearance._wornObjects, "Preview/Hat"));
        }
    }

    [Fact]
    public void Capture_and_Restore_have_nothing_to_work_with()
    {
        Avatar avatar = Host.NewAvatar();

        // A fresh avatar has had no look applied, so there is nothing to capture.
        Assert.Null(AvatarLook.Capture(avatar));
        Assert.False(AvatarLook.Restore(avatar, null));
    }

    [Fact]
    public void CaptureSettings_reads_the_applied_look_back()
    {
        Avatar avatar = Host.NewAvatar();
        AvatarSettings look = Host.Look("Read");
        // A second face layer is appended so the read-back can be checked to keep the layer order.
        look.FaceLayerSettings.Add(new() { layerPath = Host.Piece<FaceAvatarObject>("Read/Mouth").Id, layerTint = Host.Blue });
        AvatarLook.Apply(avatar, look);

        AvatarSettings read = AvatarLook.CaptureSettings(avatar);

        Assert.Equal("Read/Hair", read.HairPath);
        Assert.Equal(Host.Red, read.HairColor);
        Assert.Equal(new[] { "Read/Face", "Read/Mouth" }, new[] { read.FaceLayerSettings[0].layerPath, read.FaceLayerSettings[1].layerPath });
        Assert.Equal(Host.Green, read.FaceLayerSettings[0].layerTint);
        Assert.Equal("Read/Body", Assert.Single(read.BodyLayerSettings).layerPath);
        Assert.Equal("Read/Hat", Assert.Single(read.AccessorySettings).path);
        Assert.Equal(0.8f, read.Height, 5);
        // ConverterIds includes the two base piece ids that Host's static constructor writes into
        // the converter.
        Assert.Contains("Avatar/Bodies/Male", AvatarLook.ConverterIds());
        Assert.Contains("Avatar/Bodies/Female", AvatarLook.ConverterIds());

        AvatarLook.Apply(avatar, Host.Look("Read", height: 0f));
        // A look applied with height 0 reads back as 1, not as 0.
        Assert.Equal(1f, AvatarLook.CaptureSettings(avatar).Height);
    }

    [Fact]
    public void TryResolve_finds_a_piece_in_the_library_in_Resources_or_by_its_last_segment()
    {
        AvatarObject inLibrary = Host.Piece<AvatarObject>("Resolve/Library");
        // This piece is left out of the library, so it can be found only through the Resources
        // prefab's Accessory equivalent.
        AvatarObject hat = Host.Piece<AvatarObject>("Resolve/Hat", register: false);
        GameObject prefab = new("hat prefab");
        prefab.AddComponent<Accessory>().AvatarObjectEquivalent = hat;
        Resources.Add("Accessories/Hat", prefab);
        // This piece is also unregistered and reachable only through the Resources layer asset.
        AvatarObject tattoo = Host.Piece<AvatarObject>("Resolve/Tattoo", register: false);
        var layer = ScriptableObject.CreateInstance<Il2CppScheduleOne.AvatarFramework.AvatarLayer>();
        layer.AvatarObjectEquivalent = tattoo;
        Resources.Add("Layers/Tattoo", layer);
        // The piece is registered under a bare id, so the longer path resolves to it only by
        // matching its last segment.
        AvatarObject bySegment = Host.Piece<AvatarObject>("ResolveSegment");

        Assert.True(AvatarLook.LibraryReady);
        Assert.True(AvatarLook.TryResolve("Resolve/Library", out AvatarObject found));
        Assert.Same(inLibrary, found);
        Assert.True(AvatarLook.TryResolve("Accessories/Hat", out found));
        Assert.Same(hat, found);
        Assert.True(AvatarLook.TryResolve("Layers/Tattoo", out found));
        Assert.Same(tattoo, found);
        Assert.True(AvatarLook.TryResolve("Some/Where/ResolveSegment", out found));
        Assert.Same(bySegment, found);
    }

    [Fact]
    public void A_path_that_names_nothing_fails_and_is_warned_about_once()
    {
        var none = ScriptableObject.CreateInstance<Il2CppScheduleOne.AvatarFramework.AvatarLayer>();
        none.AvatarObjectEquivalent = Host.Piece<AvatarObject>("Resolve/None", register: false);
        // The empty-face path is given a Resources entry with an equivalent, yet CanResolve still
        // refuses it below.
        Resources.Add(AvatarLayerSlots.EmptyFacePath, none);
        TextWriter console = Console.Out;
        StringWriter log = new();
        // Console output is captured so the warnings about the missing path can be counted.
        Console.SetOut(log);
        try
        {
            Assert.False(AvatarLook.TryResolve("Resolve/Missing", out _));
            Assert.False(AvatarLook.CanResolve("Resolve/Missing"));
        }
        finally
        {
            Console.SetOut(console);
        }

        // Two failed lookups of the same path produce a single warning.
        Assert.Single(Regex.Matches(log.ToString(), "Resolve/Missing"));
        Assert.False(AvatarLook.CanResolve(AvatarLayerSlots.EmptyFacePath));
        Assert.False(AvatarLook.CanResolve(""));

        var library = AvatarObjectLibrary._avatarObjects;
        // The library is restored before asserting, so a failing assert cannot leave later tests
        // with an empty library.
        AvatarObjectLibrary._avatarObjects = new();
        bool emptyReady = AvatarLook.LibraryReady;
        AvatarObjectLibrary._avatarObjects = library;
        Assert.False(emptyReady);
    }

    [Fact]
    public void RegisterCustomLayer_clones_the_source_with_the_new_texture()
    {
        AvatarObject source = Host.Piece<AvatarObject>("Custom/Source");
        // Piece already added one layer, so the source now has two. The clone ends up with exactly
        // one layer, carrying the design texture.
        source._layers.Add(ScriptableObject.CreateInstance<AvatarLayer>());
        Texture2D sourceTexture = source._layers[0]._texture;
        Texture2D design = new(16, 16);

        Assert.True(AvatarLook.RegisterCustomLayer("Custom/Source", "Custom/Design", "Design", design));

        Assert.True(AvatarLook.IsCustomLayer("Custom/Design"));
        Assert.True(AvatarLook.TryResolve("Custom/Design", out AvatarObject clone));
        Assert.NotSame(source, clone);
        Assert.Same(clone, AvatarObjectLibrary._avatarObjects["Custom/Design"]);
        Assert.Same(design, Assert.Single(clone._layers)._texture);
        Assert.Equal(2, source._layers.Count);
        // The source keeps its original texture, so the clone does not share the source's layer
        // objects.
        Assert.Same(sourceTexture, source._layers[0]._texture);
    }

    [Fact]
    public void RegisterCustomLayer_keeps_the_first_texture_and_refuses_what_it_cannot_clone()
    {
        Host.Piece<AvatarObject>("Custom/Donor");
        Texture2D first = new(4, 4);

        Assert.True(AvatarLook.RegisterCustomLayer("Custom/Donor", "Custom/Twice", null, first));
        // Registering an id a second time still reports success, but the clone keeps the texture
        // from the first registration.
        Assert.True(AvatarLook.RegisterCustomLayer("Custom/Donor", "Custom/Twice", null, new Texture2D(8, 8)));
        AvatarLook.TryResolve("Custom/Twice", out AvatarObject clone);
        Assert.Same(first, clone._layers[0]._texture);
        // An empty id, a null texture and an unknown source id each make registration fail, and a
        // failed id is not marked as custom.
        Assert.False(AvatarLook.RegisterCustomLayer("Custom/Donor", "", null, first));
        Assert.False(AvatarLook.RegisterCustomLayer("Custom/Donor", "Custom/NoTexture", null, null));
        Assert.False(AvatarLook.RegisterCustomLayer("Custom/Nowhere", "Custom/Orphan", null, first));
        Assert.False(AvatarLook.IsCustomLayer("Custom/Orphan"));
    }
}
