/*
 * Shows a loading meter in which a mask sprite shrinks and slides right as progress rises, with an
 * optional hint placed above it. Create must run first, because it builds the mask that
 * UpdateMeter and SetProgress move.
 */
using UnityEngine;

public class GenerateMeterBeh : MonoBehaviour
{
    public GameObject adMng;
    public GameObject hint1Base;
    public GameObject hint2Base;
    public GameObject maskBase;

    private GameObject mask;
    private GameObject hint;
    private float progress;

    private float startTime;

    static private float maskFullScale = 10f;
    static private float maskFullSize = 4.81f;

    // Use this for initialization
    public void Create(HintType hintType, GameObject _adMng) {
        progress = 0;

        adMng = _adMng;

        float camSize = Camera.main.orthographicSize;

        // Sits halfway between the centre of the view and its bottom edge, raised by one unit.
        transform.position = new Vector3(0, -camSize / 2 + 1f, 0);

        mask = Instantiate(maskBase);
        mask.transform.position = transform.position;


        if (GameConfig.showHintsOnLoading)
        {
            if (hintType == HintType.Simple)
            {
                hint = Instantiate(hint1Base);
                hint.transform.position = new Vector3(0, 2f, 0);
            }

            if (hintType == HintType.Numbers)
            {
                hint = Instantiate(hint2Base);
                hint.transform.position = new Vector3(0, 2f, 0);
            }
        }

        startTime = Time.time;

        UpdateMeter();
    }

    private void OnDestroy()
    {
        Destroy(mask);
        Destroy(hint);
    }

    /// <summary>
    /// Seconds elapsed since Create.
    /// </summary>
    public float GetProcessTime()
    {
        return Time.time - startTime;
    }

    public void UpdateMeter()
    {
        // Progress is shown in tenths, and anything above 0.95 counts as full. Example: 0.37 gives
        // 0.3, a scale of 7 and a shift of 0.3 * 4.81 / 2 ≈ 0.72; 0.96 gives a scale of 0.
        int istep = (int)((progress > 0.95 ? 1 : progress) * 10);
        float newProgress = (float)istep / 10;


        float newScale = (1f - newProgress) * maskFullScale;
        float newShift = newProgress * maskFullSize / 2;

        mask.transform.position = transform.position + new Vector3(newShift, 0, 0);

        mask.transform.localScale = new Vector3(newScale, 1f, 1f);
    }

    public void SetProgress(float newProgress)
    {
        // Clamped to [0, 1] before the meter is redrawn.
        progress = newProgress;

        if (progress < 0)
        {
            progress = 0;
        }
            
        if (progress > 1)
        {
            progress = 1;
        }
            

        UpdateMeter();
    }

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
        
    }
}
