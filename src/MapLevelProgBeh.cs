/*
 * Shows a map level's progress bar: Create places it and, for progress below 1, overlays a cover
 * on the unfinished part; DeltaPos moves bar and cover together, and OnDestroy removes the cover.
 */
using UnityEngine;

public class MapLevelProgBeh : MonoBehaviour
{
    public GameObject coverBase;

    private GameObject cover;

    public void Create(Vector3 pos, float progress)
    {
      //Position
      transform.position = pos;

      //Wrong progress
      if (progress < -GameConfig.epsilon || progress > 1.0f + GameConfig.epsilon)
      {
        Debug.LogError("Wrong value of map level progress." + progress);
        return;
      }

      //Incomplete level
      if (progress < 1.0f)
      {
        cover = Instantiate(coverBase);
        cover.transform.position = transform.position;

        //Partial progress
        if (progress > 0.0f )
        {
          // Cover shrinks to (1 - progress) of its width and shifts right by half the uncovered
          // length, keeping its right edge fixed: progress 0.25, width w gives scale 0.75 and
          // shift 0.125w.
          float len = coverBase.GetComponent<SpriteRenderer>().size.x * progress;
          cover.transform.localScale = new Vector3(1.0f - progress, 1.0f, 1.0f);
          cover.transform.position += new Vector3(len / 2.0f, 0.0f, 0.0f);
        }
      }
      //Complete level
      else
      {
        cover = null;
      }
    }

	  // Use this for initialization
	  void Start () {
	  }

	  // Update is called once per frame
	  void Update () {
	  }

    private void OnDestroy()
    {
      Destroy(cover);
    }

    public void DeltaPos(Vector3 delta)
    {
      transform.position += delta;

      if ( cover != null )
      {
        cover.transform.position += delta;
      }
    }
}
