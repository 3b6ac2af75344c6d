/*
 * Menu button that shows a sprite chosen by its ButtonType, spawns a separate label object below
 * itself and forwards clicks to a PressButton callback. Create must run first, since it sets the
 * type, position, callback and sprites. A click plays the button sound through GameConfig.soundMng
 * and calls the callback. It then refreshes the Sounds or Music sprite from the GameConfig flags,
 * which the callback may have switched.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonBeh : MonoBehaviour
{
    /// <summary>
    /// Create reads these slots: 0 to 3 for the main and back buttons, 4 and 5 for sound on and
    /// off, 6 and 7 for music on and off, 8 for multiplayer and 9 to 11 for the slots.
    /// </summary>
    public Sprite[] btnSprites;
    /// <summary>
    /// Create reads label indexes 0 to 9 here.
    /// </summary>
    public Sprite[] lblSprites;
    public GameObject labelBase;

    ButtonType btnType = ButtonType.BackFromMenu;

    /// <summary>
    /// Stays null until Create, so clicks before then do nothing.
    /// </summary>
    PressButton OnPressButton;

    GameObject label;

    /// <summary>
    /// Vertical offset of the label below the button, in world units.
    /// </summary>
    static float labelVerShift = -0.95f;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Create(ButtonType bType, Vector3 pos, PressButton func)
    {
        btnType = bType;
        transform.position = pos;
        OnPressButton = func;

        // Types that the switch does not list keep 0 and show the Campaign sprite and label.
        int iSprite = 0;
        int iLabel = 0;
        switch (btnType)
        {
            case ButtonType.Campaign:
                iSprite = 0;
                iLabel = 0;
                break;
            case ButtonType.Levels:
                iSprite = 1;
                iLabel = 1;
                break;
            case ButtonType.Settings:
                iSprite = 2;
                iLabel = 2;
                break;
            case ButtonType.BackFromMenu:
            // Both back types share one sprite and one label.
            case ButtonType.BackFromSettings:
                iSprite = 3;
                iLabel = 3;
                break;
            case ButtonType.Sounds:
                // The sprite shows the current setting: 4 when sound is on, 5 when it is off.
                iSprite = GameConfig.enableSound ? 4 : 5;
                iLabel = 4;
                break;
            case ButtonType.Music:
                iSprite = GameConfig.enableMusic ? 6 : 7;
                iLabel = 5;
                break;
            case ButtonType.Multiplayer:
                iSprite = 8;
                iLabel = 6;
                break;

            case ButtonType.Slot1:
                iSprite = 9;
                iLabel = 7;
                break;
            case ButtonType.Slot2:
                iSprite = 10;
                iLabel = 8;
                break;
            case ButtonType.Slot3:
                iSprite = 11;
                iLabel = 9;
                break;
        }
        // When this check fails, the method leaves without setting a sprite or spawning a label.
        if (iSprite < 0 || iSprite >= btnSprites.Length)
        {
            Debug.LogError("Index of button sprite is out of range.");
            return;
        }

        GetComponent<SpriteRenderer>().sprite = btnSprites[iSprite];

        if (iLabel != -1)
        {
            // The label has no parent, so it does not follow the button when the button moves, and
            // OnDestroy removes it by hand.
            label = Instantiate(labelBase);
            label.transform.position = transform.position + new Vector3(0f, labelVerShift, 0f);
            label.GetComponent<SpriteRenderer>().sprite = lblSprites[iLabel];
        }
    }

    void OnDestroy()
    {
        Destroy(label);
    }

    private void OnMouseDown()
    {
        if (OnPressButton != null)
        {
            GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayButtonClick();
            OnPressButton(btnType);

            // The flag is read after the callback has run, so the icon shows the new state.
            if (btnType == ButtonType.Sounds)
            {
                int iSprite = GameConfig.enableSound ? 4 : 5;
                GetComponent<SpriteRenderer>().sprite = btnSprites[iSprite];
            }
            if (btnType == ButtonType.Music)
            {
                int iSprite = GameConfig.enableMusic ? 6 : 7;
                GetComponent<SpriteRenderer>().sprite = btnSprites[iSprite];
            }
        }
    }
}
