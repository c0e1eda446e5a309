using IXVELIX.ObjectPooling;

/// <summary>
/// The game's pools: the crates, the tile and the impact particles, each under its id.
/// </summary>
public class MDObjectPooling : ObjectPooling
{
    /// <summary>The player's crates (InteractiveCharacter), by size.</summary>
    public const string Small = "Small";
    public const string Medium = "Medium";
    public const string Large = "Large";

    /// <summary>The ghost crates (AICrate) of the previews and hints, by size.</summary>
    public const string GhostSmall = "GhostSmall";
    public const string GhostMedium = "GhostMedium";
    public const string GhostLarge = "GhostLarge";

    /// <summary>The tile.</summary>
    public const string Field = "Field";

    /// <summary>The particles of a landing and of a colour-change jump.</summary>
    public const string ImpactParticles = "ImpactParticles";
    public const string ImpactParticlesBit = "ImpactParticlesBit";

    /// <summary>
    /// Loads the prefab of every id from Resources.
    /// </summary>
    private void Awake()
    {
        LoadPrefab(Small, "Prefabs/Crate_1x1x1");
        LoadPrefab(Medium, "Prefabs/Crate_1x2x1");
        LoadPrefab(Large, "Prefabs/Crate_1x3x1");
        LoadPrefab(GhostSmall, "Prefabs/GhostCrate_1x1x1");
        LoadPrefab(GhostMedium, "Prefabs/GhostCrate_1x2x1");
        LoadPrefab(GhostLarge, "Prefabs/GhostCrate_1x3x1");
        LoadPrefab(Field, "Prefabs/Field");
        LoadPrefab(ImpactParticles, "Prefabs/ImpactParticles");
        LoadPrefab(ImpactParticlesBit, "Prefabs/ImpactParticlesBit");
    }
}
