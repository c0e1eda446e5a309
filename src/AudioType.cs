using UnityEngine;

/// <summary>
/// Audio types of clips that assets have.
/// </summary>
public enum AudioType
{
    /// <summary>
    /// No audio
    /// </summary>
    None,
    /// <summary>
    /// Numbers follow declaration order from None = 0, so inserting a value shifts every later one.
    /// </summary>
    SnowWalk,
    IceSlice,
    Music,
    MusicLoop,
    Button,
    HitCrate,
    Storm,
    Startup,
    Hinge,
    SnowSnow,
    /// <summary>
    /// Played on a success, such as a downloaded level, a shown hint or a selected skin.
    /// </summary>
    Succese,
    NotFound,
    NoNet,
    IceSwitch,
    Stamp,
    Whoosh,
    TypeWriterClick,
    TypeWriterReturn,
    AcceptedPling,
    SuperiorPling,
    PristinePling,
    CrateSqueak,
    LevelComplete,
    PopIn,
    PopOut,
    DiceRoll,

    MenuSlide,

    BitUnique,
    BitTilt,
    BitSlide,
    BitComplete,

    MetalUnique,
    MetalTilt,

    CatUnique,
    SoftImpact,
    DogUnique,

    LargePostManUnique,
    LargePostManSuccese,

    MediumPostmanUnique,
    MediumPostManSuccese,

    SmallPostManUnique,
    SmallPostManSuccese,

    MouseUnique,
}
