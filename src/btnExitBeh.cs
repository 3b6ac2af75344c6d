using UnityEngine;
using UnityEngine.UI;


public class btnExitBeh : MonoBehaviour
{
    PressExit delOnPress;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Stores the callback and pins the button 0.4 units in from the top-left corner of the main
    /// orthographic camera's view.
    /// </summary>
    public void Create(PressExit newDel)
    {
        delOnPress = newDel;

        transform.position = new Vector3(-Camera.main.orthographicSize * Camera.main.aspect + 0.4f, Camera.main.orthographicSize - 0.4f, 0);
    }

    /// <summary>
    /// Needs a Collider on the object; clicks before Create do nothing.
    /// </summary>
    private void OnMouseDown()
    {
        if (delOnPress != null)
        {
            delOnPress();
        }
    }
}
