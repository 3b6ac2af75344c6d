/// <summary>
/// Bundles how new tiles are made: a holes and parts rule, a pool behavior with its chance, and an
/// ownCounters flag.
/// </summary>
public class NewTileRules 
{
    public HolesPartsRule holesPartsRule;

    public PoolBehavior poolBeh;

    public bool ownCounters = false;

    public float poolBehChance;

    public NewTileRules(HolesPartsRule _holesPartsRule, PoolBehavior _poolBeh = PoolBehavior.Random, float _poolBehChance = 1f)
    {
        holesPartsRule = _holesPartsRule;
        poolBeh = _poolBeh;

        poolBehChance = _poolBehChance;
    }
}
