/*
 * Sets a full-screen background sprite chosen by its enum value and can make its colour pulse
 * between a base colour and a dark red-brown. Title shows the credits canvas over the Hats image,
 * and WinterCampMap spawns a campaign map over the Winter image. While a pulse lasts, Update fades
 * the colour back and forth in two-second phases until the time runs out.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BackImageBeh : MonoBehaviour {
  static float pulsationPhaseDuration = 2f;

  public GameObject cnvCredits;
  public Sprite[] images;

  public GameObject campMapBase;
  private GameObject campMap;

  private static Color defaultColor = new Color(0.3f, 0.3f, 0.3f, 1f);
  private static Color titleColor = new Color(1f, 1f, 1f, 1f);

  private Color color;
  private Color darkColor;
  private float pulsationTime;
  private int pulsationPhase;
  private float pulsationPhaseTime;

  private void SetWinterMap(Campaign camp)
  {
    campMap = Instantiate(campMapBase);
    campMap.GetComponent<CampMapBeh>().Create(camp.GetMapProgress());
  }

  public void SetImage(BackImageType newType, Campaign camp = null)
  {
    // Clearing first destroys any campaign map spawned for an earlier image, so only one map
    // exists at a time.
    Clear();
    color = defaultColor;

    // Title and WinterCampMap have no sprites of their own and are replaced by the Hats and Winter
    // values before indexing.
    if (newType == BackImageType.Title)
    {
      newType = BackImageType.Hats;
      cnvCredits.SetActive(true);
    }
    else
      cnvCredits.SetActive(false);

    if (newType == BackImageType.WinterCampMap)
    {
      SetWinterMap(camp);
      newType = BackImageType.Winter;
    }

    darkColor = new Color(0.2f, 0.1f, 0.1f, 1f);

    // The enum value is used directly as an index into images, so that array must follow the enum
    // order.
    int index = (int)newType;

    if (index < 0 || index >= images.Length)
    {
      Debug.LogError("Index of background image is out of range.");
      return;
    }

    GetComponent<Image>().sprite = images[index];
    GetComponent<Image>().color = color;
  }

  public void AddLastProgress(Campaign camp, Vector3 pos)
  {
    // This uses the map spawned by SetImage with WinterCampMap, so it expects that image to be set
    // when the campaign has map progress.
    if (camp.GetMapProgress() != null)
      campMap.GetComponent<CampMapBeh>().AddLastProgress(camp.GetMapProgress().lastProgress, pos);
  }

  void OnDestroy()
  {
    Clear();
  }

  public void Clear()
  {
    pulsationTime = 0;
    Destroy(campMap);
  }

  public void Pulsate(float time)
  {
    if (time < 0)
    {
      Debug.LogError("Pulsation time less than zero.");
      return;
    }

    pulsationTime = time;
    pulsationPhase = 0;
    // Each pulse starts at full base colour in phase 0 with a whole phase left.
    pulsationPhaseTime = pulsationPhaseDuration;
  }

  public void StopPulsation()
  {
    pulsationTime = 0;
    GetComponent<Image>().color = color;
  }

  public bool IsPulsating()
  {
    return pulsationTime > 0;
  }

  // Start is called before the first frame update
  void Start() {
  }

  // Update is called once per frame
  void Update() {
    if (pulsationTime > 0)
    {
      pulsationTime -= Time.deltaTime;

      if (pulsationTime <= 0)
      {
        pulsationTime = 0;
        GetComponent<Image>().color = color;
      }
      else
      {
        pulsationPhaseTime -= Time.deltaTime;

        int safety = 100;

        // A large frame time can skip over several phases, so the loop steps through them, and the
        // counter stops it after 100 steps.
        while (pulsationPhaseTime <= 0 && safety > 0)
        {
          pulsationPhaseTime += pulsationPhaseDuration;
          pulsationPhase++;

          if (pulsationPhase > 1)
            pulsationPhase = 0;

          safety--;
        }

        if (safety == 0)
        {
          Debug.LogError("Infinite loop was broken.");
          pulsationPhaseTime = pulsationPhaseDuration;
        }

        // Phase 0 fades from the base colour to dark and phase 1 fades back. At 0.5 s phase 0 has
        // 1.5 s left, so diff is 0.75; at 2.5 s it is phase 1 with 1.5 s left, so diff is 0.25.
        float diff = pulsationPhaseTime / pulsationPhaseDuration;

        if (pulsationPhase == 1)
          diff = 1f - diff;

        Color clr = new Color(darkColor.r + (color.r - darkColor.r) * diff,
                              darkColor.g + (color.g - darkColor.g) * diff,
                              darkColor.b + (color.b - darkColor.b) * diff,
                              darkColor.a + (color.a - darkColor.a) * diff);

        GetComponent<Image>().color = clr;
      }
    }
  }
}
