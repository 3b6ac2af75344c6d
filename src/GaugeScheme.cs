/// <summary>
/// Describes one gauge: the direction it moves, how many tiles fill it, how fast its fluid and
/// optional arrow fall, and its combo rule. The constructor defaults leave it arrowless, with zero
/// fall times and NoCombo.
/// </summary>
public class GaugeScheme
{
    //Gauge movement
    public CardinalDir dir;

    //Gauge properties
    public int tilesToComplete;

    //Fluid part
    public float fluidFallInSec;

    //Arrow along the gauge part
    public bool useArrow;
    public float arrowFallInSec;
    
    //Combos
    public ComboRules comboRules;

    public GaugeScheme(CardinalDir _dir, int _tilesToComplete, bool _useArrow = false, float _arrowFallInSec = 0f, float _fluidFallInSec = 0f, ComboRules _comboRules = ComboRules.NoCombo)
    {
        dir = _dir;
        tilesToComplete = _tilesToComplete;
        useArrow = _useArrow;
        arrowFallInSec = _arrowFallInSec;
        fluidFallInSec = _fluidFallInSec;
        comboRules = _comboRules;
    }
}
