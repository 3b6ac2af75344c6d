using UnityEngine;

/// <summary>
/// Full-screen backdrop that turns drags into map scroll deltas and tells clicks apart from drags.
/// </summary>
public class SlideScreenBeh : MonoBehaviour
{
    //This is a GameObject on which slide is available
    private Vector2 prevPos;
    DragChange dragChange;

    //Click stuff
    static float smallDragToClick = 0.07f;    // if we drag less then 0.07f then this drag is a normal click
    private GameObject clickObj;
    private Vector2 clickPos;

    public void Create(DragChange newDragChange)
    {
      dragChange = newDragChange;

      //Change scale of a slideScreen
      transform.localScale = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * 20.0f + 1.0f,
                                          Camera.main.orthographicSize * 20.0f + 1.0f, 1.0f);

      //Change position
      transform.position = new Vector3(0.0f, 0.0f, 10.0f);

      //First position
      prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
    }

	  // Use this for initialization
	  void Start () {
	  }

	  // Update is called once per frame
	  void Update () {
      if (Input.GetMouseButton(0))
      {
        Vector2 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Vector2 delta = curPos - prevPos;
        prevPos = curPos;

        // Called every frame while the button is held, so the map follows the pointer by the
        // world-space delta.
        dragChange(delta);
      }
      else
      {
        // Releasing clears the pressed object, so a later release cannot match it.
        clickObj = null;    // set click to null
      }
	  }

    // Click mouse down
    public void Click(GameObject newClickObj)
    {
      // save start click position
      prevPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
      // Null means the press started on the backdrop, which only ever scrolls.
      clickObj = newClickObj;

      if (clickObj != null)
      {
        clickPos = prevPos;
      }
    }

    // Click mouse up
    public bool IsClickNotScroll(GameObject mouseUpObj)
    {
      // if objects are not null and equal
      if (mouseUpObj != null && mouseUpObj == clickObj)
      {
        Vector2 curPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        if ((curPos - clickPos).magnitude <= smallDragToClick)
        {
          return true;
        }
      }

      return false;
    }

    private void OnMouseDown()
    {
      //Clicked on SlideScreen object and not on MapSlide object
      Click(null);
    }
}
