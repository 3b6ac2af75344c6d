/*
 * Drives one board tile: its logical position (plus board shift and shake), its child part
 * sprites, a per-player selection glow and a timed removal animation. Selection and glow live in
 * static slots shared by every tile, picked by the board's player index, and Create must run first
 * because those lookups read brdAreaScheme. Click pairs the clicked tile with the player's
 * selection, either filling a hole or merging parts by the game rules. Moved parts fly to their
 * new tile in Update. Once all have landed, a tile in PartsFlyBeforeRemove calls RemoveTile, which
 * records the lost part types and hands the tile to the DestroyManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TileBeh : MonoBehaviour
{
    /// <summary>
    /// Flying parts use order 10 on the TileBorder layer so they draw above settled parts, which
    /// use order 1.
    /// </summary>
    private static int flyPartOrder = 10;
    private static int removePartOrder = 1;
    private static int defaultPartOrder = 1;



    public bool debugLostRemoved;

    public GameObject tileGlow;
    public GameObject borderBase;
    public GameObject hintBase;
    public GameObject DebugCoordsBase;

    BoardCoords coords;

    public bool isHole;
    public int material;
    public int iColor;

    public GameObject brdArea;
    public BoardAreaScheme brdAreaScheme;

    public List <GameObject> parts = new List<GameObject>();
    public GameObject tilePart;

    public List<int> lostParts = new List<int>();
    public List<int> lostOpParts = new List<int>();

    float rotation;

    /// <summary>
    /// Static, so one selection and one glow exist per player across all tiles: slot 1 serves
    /// player index 0 and slot 2 serves any other index.
    /// </summary>
    static TileBeh selected1 = null;
    static TileBeh selected2 = null;
    static GameObject selectedGlow1 = null;
    static GameObject selectedGlow2 = null;

    protected bool postponedRemoving;

    [SerializeField]
    public DestroyManager destroyer;
    public GameRules rules;

    public TileState state = TileState.Active;
    protected float removeTime;
    protected Vector3 removeRotation;

    TilesMoveChain chain;
    protected float speedInChain;
    protected bool inChain;

    float fading;

    GameObject border;

    /// <summary>
    /// Logical position. Update rebuilds transform.position from it every frame as position + board
    /// shift + shake.
    /// </summary>
    protected Vector3 position;
    protected Vector3 vShake;
    protected float shakingTime;
    /// <summary>
    /// Each shake step moves the tile by this amount on each axis, and a new step is rolled every
    /// shakingTimeMax seconds.
    /// </summary>
    static float shakingShift = 0.006f;
    static float shakingTimeMax = 0.1f;

    /// <summary>
    /// A flying part's speed is distance / partMoveTime, raised to at least partMinSpeed. For
    /// example, 1 unit gives 5/s, which is raised to 16/s (about 0.06 s), while 4 units gives 20/s
    /// and takes 0.2 s.
    /// </summary>
    static float partMinSpeed = 16.0f;
    static float partMoveTime = 0.2f; // if to move part on destination then it is average time to move
    static float removeFullTime = 2.0f;

    GameObject hint;
    GameObject debugCoords;

    Sprite coverSprite;

    // Use this for initialization
    protected virtual void Start () {
	}

    /// <summary>
    /// Only the first tile created for a player slot (with tileGlow set) creates that slot's glow,
    /// and the Deselect call hides it but also clears that player's selection. A debug coordinate
    /// label is attached only when GameConfig.inDebug is set.
    /// </summary>
    public void Create (int col, int row, Vector3 _position, bool _isHole, DestroyManager _destroyer, GameRules _rules, GameObject _brdArea, int _iColor, bool active) {
        coords = new BoardCoords(col, row);
        position = _position;
        isHole = _isHole;
        iColor = _iColor;
        destroyer = _destroyer;
        rules = _rules;

        brdArea = _brdArea;
        brdAreaScheme = brdArea.GetComponent<BoardAreaBeh>().GetScheme();

        rotation = brdAreaScheme.GetTileRotation();

        // Inactive tiles have their GameObject disabled, so Update does not run for them until
        // Activate.
        state = (active ? TileState.Active : TileState.NotActive);
        gameObject.SetActive(active);

        transform.position = position;
        transform.Rotate(new Vector3(0.0f, 0.0f, rotation));
        chain = null;
        speedInChain = 0.0f;
        inChain = false;
        postponedRemoving = false;
        hint = null;
        fading = 0.0f;

        if ((tileGlow != null) && (GetSelectedGlow() == null))
        {
            GameObject newGlow = Instantiate(tileGlow) as GameObject;
            SetSelectedGlow(newGlow);
            Deselect();
        }

        if (GameConfig.inDebug) {            
            debugCoords = Instantiate(DebugCoordsBase) as GameObject;
            debugCoords.GetComponent<DebugCoordsBeh>().Create(gameObject);
        } else {            
            debugCoords = null;
        }
    }

    /// <summary>
    /// This and the selection and glow accessors below choose the static slot from GetPlayerIndex:
    /// 0 selects slot 1, anything else selects slot 2.
    /// </summary>
    public TileBeh GetSelected() {
        if (brdAreaScheme.GetPlayerIndex() == 0) {
            return selected1;
        } else {
            return selected2;
        }
    }

    public void SetSelected (TileBeh newSel) {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            selected1 = newSel;
        }
        else
        {
            selected2 = newSel;
        }
    }

    public void ResetSelected() {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            selected1 = null;
        }
        else
        {
            selected2 = null;
        }
    }

    public GameObject GetSelectedGlow() {
        if (brdAreaScheme.GetPlayerIndex() == 0) {
            return selectedGlow1;
        } else {
            return selectedGlow2;
        }
    }

    public void SetSelectedGlow (GameObject newGlow)
    {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            selectedGlow1 = newGlow;
        }
        else
        {
            selectedGlow2 = newGlow;
        }
    }

    public void EnableSelectedGlow(bool enable)
    {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            if (selectedGlow1 != null)
            {
                selectedGlow1.GetComponent<SpriteRenderer>().enabled = enable;
            }
        }
        else
        {
            if (selectedGlow2 != null)
            {
                selectedGlow2.GetComponent<SpriteRenderer>().enabled = enable;
            }
        }
    }

    public void SetSelectedGlowColor (Color newColor)
    {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            selectedGlow1.GetComponent<SpriteRenderer>().color = newColor;
        }
        else
        {
            selectedGlow2.GetComponent<SpriteRenderer>().color = newColor;
        }
    }

    public void SetSelectedGlowPosition(Vector3 pos) {
        if (brdAreaScheme.GetPlayerIndex() == 0)
        {
            if (selectedGlow1 != null)
            {
                selectedGlow1.transform.position = pos;
            }
        }
        else
        {
            if (selectedGlow2 != null)
            {
                selectedGlow2.transform.position = pos;
            }
        }
    }

    /// <summary>
    /// A null sprite adds no border. The border is parented to the tile so it follows moves and
    /// shake, and it is scaled by GameConfig.tileSizeScale.
    /// </summary>
    public void AddBorder (Sprite borderSprite) {
        if (borderSprite == null) { return; }
        border = Instantiate(borderBase) as GameObject;
        border.GetComponent<SpriteRenderer>().sprite = borderSprite;
        border.transform.position = transform.position;
        border.transform.localScale = new Vector3(GameConfig.tileSizeScale, GameConfig.tileSizeScale, GameConfig.tileSizeScale);
        border.transform.SetParent(transform);
    }

    /// <summary>
    /// When set, the slow path of RemoveTile clears the parts and shows this sprite on the tile for
    /// the removal animation.
    /// </summary>
    public void AddCoverSprite(Sprite newCover)
    {
        coverSprite = newCover;
    }

    /// <summary>
    /// Clearing the selection here keeps the static slot from pointing at a destroyed tile. The
    /// border, parts, debug label and hint are owned by this tile and are destroyed with it.
    /// </summary>
    public void OnDestroy() {
        if (GetSelected() == this) {
            Deselect();
        }
        Destroy(border);
        ClearParts();
        Destroy(debugCoords);
        Destroy (hint);
    }

    /// <summary>
    /// Any earlier hint is destroyed first, so at most one exists. Update spins it clockwise at 90
    /// degrees per second.
    /// </summary>
    public void ShowHint() {
        Destroy(hint);
        hint = Instantiate(hintBase) as GameObject;
        hint.transform.position = transform.position;
        hint.transform.parent = transform;
    }
    public void HideHint() {
        Destroy(hint);
        hint = null;
    }

    /// <summary>
    /// A tile that is not Active clears the player's selection instead of taking it. The glow is
    /// moved onto this tile and tinted with the palette's glow colour.
    /// </summary>
    public void Select() {
        if (state != TileState.Active) { Deselect(); return; }
        SetSelected (this);

        GameObject theGlow = GetSelectedGlow();
        if (theGlow != null) {
            theGlow.transform.position = transform.position;
            theGlow.GetComponent<SpriteRenderer>().enabled = true;
            theGlow.GetComponent<SpriteRenderer>().color = brdAreaScheme.GetPalette().GetGlow();
        }
    }

    public void Deselect() {
        ResetSelected();
        EnableSelectedGlow(false);
    }

    /// <summary>
    /// Only NotActive and Active switch into each other. Tiles that are removing, flying or done
    /// ignore both calls.
    /// </summary>
    public void Activate() {
        if (state != TileState.NotActive) { return; }
        state = TileState.Active;
        gameObject.SetActive(true);
    }

    public void Deactivate() {
        if (state != TileState.Active) { return; }
        state = TileState.NotActive;
        if (GetSelected() == this)
        {
            Deselect();
        }
        this.gameObject.SetActive(false);
        Destroy(hint);
    }

    public bool IsMaster() {
        return brdAreaScheme.IsMaster();
    }

    public BoardCoords GetBoardCoords() {
        return new BoardCoords(coords);
    }

    public void SetBoardCoords(BoardCoords newCoords) {
        coords = new BoardCoords(newCoords);
    }

    /// <summary>
    /// Places a part at the tile position plus (x, y). With moveToPos it spawns at oldCoords with a
    /// trail and flies there in Update. Trail width is half the larger sprite rect side / 64 × 0.8
    /// × tileSizeScale, so a 128×64 px sprite at scale 1 gives 0.8.
    /// </summary>
    public void AddPart (Sprite sprite, int index, float x, float y, bool moveToPos, Vector3 oldCoords, bool countAsOpposite) {
        GameObject newTilePart;

        Vector3 new_part_pos = transform.position + new Vector3(x, y, 0.0f);

        newTilePart = Instantiate(tilePart, moveToPos? oldCoords: new_part_pos, Quaternion.identity) as GameObject;
        newTilePart.GetComponent<SpriteRenderer>().sprite = sprite;

        newTilePart.GetComponent<TrailRenderer>().enabled = moveToPos;

        float trailSize = Mathf.Max(newTilePart.GetComponent<SpriteRenderer>().sprite.rect.width, newTilePart.GetComponent<SpriteRenderer>().sprite.rect.height) / 2 / 64.0f * 0.8f * GameConfig.tileSizeScale;
        newTilePart.GetComponent<TrailRenderer>().startWidth = trailSize;
        newTilePart.GetComponent<TrailRenderer>().endWidth = trailSize;

        newTilePart.transform.SetParent(transform);
        newTilePart.transform.Rotate(new Vector3(0.0f, 0.0f, rotation));

        newTilePart.GetComponent<PartBeh>().type = index;
        newTilePart.GetComponent<PartBeh>().x = x;
        newTilePart.GetComponent<PartBeh>().y = y;
        newTilePart.GetComponent<PartBeh>().moveToPos = moveToPos;
        newTilePart.GetComponent<PartBeh>().countAsOpposite = countAsOpposite;

        // While flying, the part sits on the TileBorder layer with mask interaction off, so it
        // stays visible outside the tile's mask. Update restores the settled settings on arrival.
        if (moveToPos == true) {
            Vector3 vMove = new_part_pos - newTilePart.transform.position;
            newTilePart.GetComponent<PartBeh>().moveSpeed = vMove.magnitude / partMoveTime;
            if (newTilePart.GetComponent<PartBeh>().moveSpeed < partMinSpeed) {
                newTilePart.GetComponent<PartBeh>().moveSpeed = partMinSpeed;
            }

            newTilePart.GetComponent<SpriteRenderer>().sortingLayerName = "TileBorder";
            newTilePart.GetComponent<SpriteRenderer>().sortingOrder = flyPartOrder;
            newTilePart.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
        }

        parts.Add(newTilePart);
    }

    public void Translate(Vector3 v) {
        // Removing and Done tiles ignore shifts, so the removal animation stays where it started.
        if ((state == TileState.Removing) || (state == TileState.Done)) { return; }
        position = position + v;
    }

    public Vector3 GetPosition() {
        return position;
    }

    public void SetPosition(Vector3 newPos) {
        position = newPos;
    }

    public void StartMoveInChain (TilesMoveChain _chain, float _speed) {
        chain = _chain;
        if (chain == null) {
            Debug.LogError("Empty chain.");
            return;
        }
        speedInChain = _speed;
        inChain = true;
    }

    /// <summary>
    /// Steps toward limit along dir at speedInChain. If the step would not bring the tile closer
    /// (overshoot or wrong way), it snaps to limit. For example, from 0 toward 1 at speed 10 with
    /// dt 0.2 the next position is 2, whose distance 1 is not less than 1, so the tile snaps to 1
    /// and returns true.
    /// </summary>
    public bool MoveInChain(Vector3 limit, Direction dir, float deltaTime) {
        if ((chain == null) || (!inChain)) {
            Debug.LogError("Tile is not in any chain to move.");
            // Returning true when there is no chain lets the caller treat the tile as finished
            // instead of waiting on it.
            return true;
        }

        Vector3 translate = dir.ToVector3() * speedInChain * deltaTime;
        Vector3 next_position = position + translate;
        if ((limit - next_position).magnitude >= (limit - position).magnitude) {
            next_position = limit;
        }
        position = next_position;

        if ((position - limit).magnitude < GameConfig.epsilon) {
            return true;
        }

        return false;
    }

    public void StopMoveInChain() {
        inChain = false;
        speedInChain = 0.0f;
        chain = null;
    }

    public void SetSpeedInChain(float newSpeed) {
        speedInChain = newSpeed;
    }

    public void IncreaseSpeedInChain(float plusSpeed) {
        speedInChain = speedInChain + plusSpeed;
    }

    public bool IsInChain() {
        return (inChain);
    }

    public void PostponeRemoving() {
        postponedRemoving = true;
    }

    public void NormalRemoving() {
        postponedRemoving = false;
    }

    public bool IsPostponed() {
        return (postponedRemoving);
    }

    /// <summary>
    /// Accumulates and clamps to [0, 1]. Update sets alpha to 1 − fading only while fading is
    /// positive, so two Fade(0.3) calls give alpha 0.4.
    /// </summary>
    public void Fade(float value) {
        fading = fading + value;
        if (fading > 1.0f) { fading = 1.0f; }
        if (fading < 0.0f) { fading = 0.0f; }
    }

    // Update is called once per frame
    protected virtual void Update () {
        if (hint != null) {
            hint.transform.Rotate(0, 0, -1.0f * 90.0f * Time.deltaTime);
        }

        if (brdArea != null) {
            if (brdArea.GetComponent<BoardAreaBeh>().IsShaking()) {
                shakingTime = shakingTime - Time.deltaTime;
                if (shakingTime <= 0.0f) {
                    shakingTime = shakingTimeMax;
                    // Integer Random.Range excludes its upper bound, so each axis gets −1, 0 or 1.
                    // That gives nine possible offsets, including none.
                    int rnd_y = UnityEngine.Random.Range(0, 3) - 1;
                    int rnd_x = UnityEngine.Random.Range(0, 3) - 1;
                    vShake = new Vector3(shakingShift * rnd_x, shakingShift * rnd_y, 0.0f);
                }
            } else {
                vShake = new Vector3(0, 0, 0);
            }
            transform.position = position + brdArea.GetComponent<BoardAreaBeh>().GetShiftVector3() + vShake;
        }

        if (fading > 0.0f) {
            Color tile_col = GetComponent<SpriteRenderer>().color;
            GetComponent<SpriteRenderer>().color = new Color(tile_col.r, tile_col.g, tile_col.b, 1.0f - fading);
            foreach (GameObject curPart in parts) {
                Color part_col = curPart.GetComponent<SpriteRenderer>().color;
                curPart.GetComponent<SpriteRenderer>().color = new Color(part_col.r, part_col.g, part_col.b, 1.0f - fading);
            }
        }

        if (GetSelected () == this) {
            SetSelectedGlowPosition(transform.position);
        }

        // Spins at 80 × removeRotation degrees per second and shrinks by a factor of (1 − 0.8·dt)
        // each frame. Grey level and alpha equal the remaining fraction: at removeTime 1.0 of 2.0
        // they are 0.5. The state becomes Done once the time runs out.
        if (state == TileState.Removing) {
            if (removeTime > 0.0f) {
                transform.Rotate(removeRotation * 80 * Time.deltaTime);
                transform.localScale *= 1 - Time.deltaTime * 0.8f;
                float val = removeTime / removeFullTime;
                GetComponent<SpriteRenderer>().color = new Color(val, val, val, val);
                foreach (GameObject curPart in parts) {
                    curPart.GetComponent<SpriteRenderer>().color = new Color(val, val, val, val);
                }
                removeTime = removeTime - Time.deltaTime;
            }
            if (removeTime <= 0.0f) {
                state = TileState.Done;
            }
        }

        // bAllStop stays true when no part is flying, including when there are no parts.
        bool bAllStop = true;
        foreach (GameObject curPart in parts) {
            if (curPart.GetComponent<PartBeh>().moveToPos == true) {
                Vector3 move_pos = transform.position + new Vector3(curPart.GetComponent<PartBeh>().x, curPart.GetComponent<PartBeh>().y, 0.0f);
                Vector3 vMove = move_pos - curPart.transform.position;
                float maxMove = curPart.GetComponent<PartBeh>().moveSpeed * Time.deltaTime;
                // An arriving part is snapped exactly onto its slot, returned to the TilePart
                // layer at default order, masked again and has its trail turned off, so it is no
                // longer treated as flying.
                if (vMove.magnitude <= maxMove) {
                    curPart.transform.position = move_pos;

                    curPart.GetComponent<SpriteRenderer>().sortingLayerName = "TilePart";
                    curPart.GetComponent<SpriteRenderer>().sortingOrder = defaultPartOrder;
                    curPart.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

                    curPart.GetComponent<PartBeh>().moveToPos = false;
                    curPart.GetComponent<TrailRenderer>().enabled = false;
                } else {
                    vMove.Normalize();
                    curPart.transform.position = curPart.transform.position + vMove * maxMove;
                    bAllStop = false;
                }
            }
        }
        // Waits until every flying part has landed, then starts the slow removal and counts
        // progress. Parts are kept visible during that removal under Sudoku and Squares unless a
        // cover sprite is set. RemoveTile changes the state to Removing, so this branch runs only
        // once.
        if ((state == TileState.PartsFlyBeforeRemove) && (bAllStop == true)) {
            foreach (GameObject curPart in parts) {
                curPart.GetComponent<SpriteRenderer>().sortingLayerID = 0;
                curPart.GetComponent<SpriteRenderer>().sortingOrder = removePartOrder;
                curPart.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }
            RemoveTile(false, true, (rules.GetRulesType() == GameRulesType.Sudoku) || (rules.GetRulesType() == GameRulesType.Squares));
            GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayTileComplete();
        }
    }

    public void ClearParts() {
        foreach (GameObject curPart in parts) {
            Destroy(curPart);
        }
        parts.Clear();
    }

    /// <summary>
    /// Detaches the tile from any chain and disables its collider so it cannot be clicked again. It
    /// records each part's type in lostOpParts or lostParts according to countAsOpposite, before
    /// any parts are cleared. doFast marks the tile Done and queues it with AddTileToDestroy;
    /// otherwise it starts the two-second animation and registers through AddTile.
    /// </summary>
    public void RemoveTile(bool doFast, bool countAsProgress, bool keepParts) {
        Destroy(border);
        Destroy(debugCoords);
        Destroy (hint);
        if (chain != null) {
            chain.FindAndRemoveTile(gameObject);
            StopMoveInChain();
        }

        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<SpriteRenderer>().sortingLayerID = 0;

        foreach (GameObject curPart in parts) {
            int val = curPart.GetComponent<PartBeh>().type;
            if (curPart.GetComponent<PartBeh>().countAsOpposite) { lostOpParts.Add(val); } else { lostParts.Add(val); }
        }

        if (doFast == true) {
            state = TileState.Done;
            destroyer.AddTileToDestroy(gameObject);
            ClearParts();
        } else {
            state = TileState.Removing;
            if ((!keepParts) || (coverSprite != null))
            {
                ClearParts();
            }
            if (coverSprite != null)
            {
                GetComponent<SpriteRenderer>().sprite = coverSprite;
            }
            // Integer Random.Range(1, 10) yields 1..9, so z is between −0.4 and 0.4. After
            // normalising, the spin is +1 or −1 around z, or zero when the roll is 5. For example,
            // a roll of 3 gives 0.2, which becomes 1, so the tile turns at 80 degrees per second.
            removeRotation = new Vector3(0, 0, (5.0f - Random.Range(1, 10)) / 10.0f);
            removeRotation.Normalize();
            removeTime = removeFullTime;
            destroyer.AddTile(gameObject);
        }

        // Reports one completed tile to the board at this tile's position.
        if (countAsProgress) {
            brdArea.GetComponent<BoardAreaBeh>().CompletedTile(1, transform.position);
        }
    }

    public int GetPlayerIndex() {
        return brdAreaScheme.GetPlayerIndex();
    }

    /// <summary>
    /// Pairs this tile with the player's current selection: hole and shape, merge under geometry,
    /// square or sudoku rules, or merge numbers; otherwise the click just moves the selection.
    /// </summary>
    public void Click()
    {
        // Clicks count only on an Active tile while the board is in the Playing state.
        if ((state != TileState.Active) || (brdArea.GetComponent<BoardAreaBeh> ().GetState () != BoardAreaState.Playing)) { return; }

        TileBeh otherSelected = GetSelected();

        if (otherSelected == this)
        {
            Deselect();
            return;
        }

        if (otherSelected == null)
        {
            Select();
        }
        else
        {
            bool needToMove = false;
            // Hole and shape case: every shape part type must match some hole part, and the first
            // hole part of that type is recorded. With hole types {1,2,3}, shape {1,2,3} fills the
            // hole completely, shape {1,2} is a partial fill leaving type 3, and shape {1,4} does
            // not intersect and ends in Select.
            if (otherSelected.isHole != isHole) {
                TileBeh hole = (isHole ? this : otherSelected);
                TileBeh shape = (isHole ? otherSelected : this);

                List<GameObject> holeIntersection = new List<GameObject>();

                bool intersect = true;

                foreach (GameObject shapePart in shape.parts)
                {
                    var shapePartBeh = shapePart.GetComponent<PartBeh>();

                    int shapeType = shapePartBeh.type;
                    bool haveIntersection = false;
                    foreach (GameObject holePart in hole.parts)
                    {
                        if (shapeType == holePart.GetComponent<PartBeh>().type)
                        {
                            haveIntersection = true;
                            holeIntersection.Add(holePart);
                            break;
                        }
                    }
                    if (haveIntersection == false)
                    {
                        intersect = false;
                        break;
                    }
                }

                if (intersect) {
                    if (holeIntersection.Count == hole.parts.Count) {
                        needToMove = true;
                    } else {
                        // A partial fill is allowed only when neither board uses strict holes. The
                        // matched hole parts are destroyed and the shape tile is removed without
                        // counting progress. Otherwise the click just moves the selection here.
                        if (!brdAreaScheme.IsStrictHoles() && !otherSelected.brdAreaScheme.IsStrictHoles()) {
                            GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayTileShift();
                            foreach (GameObject curPart in holeIntersection) {
                                hole.parts.Remove(curPart);
                                Destroy(curPart);
                            }
                            shape.RemoveTile(false, false, false);
                            if (otherSelected == shape) {
                                Deselect();
                            }
                        } else {
                            Select();
                        }
                        return;
                    }
                }
            }

            // Two shapes merge under Geometry, Squares or Sudoku only if no pair of their part
            // types conflicts according to HasConflictWithArea.
            if ((!otherSelected.isHole) && (!isHole))
            {
                if ((rules.GetRulesType() == GameRulesType.Geometry) || (rules.GetRulesType() == GameRulesType.Squares) || (rules.GetRulesType() == GameRulesType.Sudoku))
                {
                    bool conflict = false;
                    foreach (GameObject curOtherTilePart in otherSelected.parts)
                    {
                        int otherType = curOtherTilePart.GetComponent<PartBeh>().type;
                        bool partInConflict = false;
                        foreach (GameObject curOurPart in this.parts)
                        {
                            if (rules.HasConflictWithArea(otherType, curOurPart.GetComponent<PartBeh>().type))
                            {
                                partInConflict = true;
                                break;
                            }
                        }
                        if (partInConflict)
                        {
                            conflict = true;
                            break;
                        }
                    }
                    if (conflict == false)
                    {
                        // The parts gather on this tile unless this tile is not master and the
                        // other one is. The source tile counts as progress only under Squares.
                        TileBeh moveTo = ((!IsMaster() && otherSelected.IsMaster()) ? otherSelected : this);
                        TileBeh moveFrom = ((!IsMaster() && otherSelected.IsMaster()) ? this : otherSelected);

                        GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayTileShift();

                        foreach (GameObject curOtherPart in moveFrom.parts)
                        {
                            moveTo.AddPart(curOtherPart.GetComponent<SpriteRenderer>().sprite, curOtherPart.GetComponent<PartBeh>().type, curOtherPart.GetComponent<PartBeh>().x, curOtherPart.GetComponent<PartBeh>().y, true, curOtherPart.transform.position, false);
                        }
                        moveFrom.ClearParts();
                        moveFrom.RemoveTile(false, rules.GetRulesType() == GameRulesType.Squares, false);
                        moveTo.Select();

                        // Under Sudoku and Squares, a target that now holds a full set is flagged
                        // PartsFlyBeforeRemove and deselected. Update removes it once its parts
                        // have landed.
                        if (rules.GetRulesType() == GameRulesType.Sudoku)
                        {
                            GameRulesSudoku theRules = (GameRulesSudoku)rules;
                            List<int> tileParts = new List<int>();
                            foreach (GameObject curOtherPart in moveTo.parts)
                            {
                                tileParts.Add(curOtherPart.GetComponent<PartBeh>().type);
                            }
                            if (theRules.CheckFullSet(tileParts) == true)
                            {
                                moveTo.state = TileState.PartsFlyBeforeRemove;
                                moveTo.Deselect();
                            }
                        }
                        if (rules.GetRulesType() == GameRulesType.Squares)
                        {
                            GameRulesSquares theRules = (GameRulesSquares)rules;
                            List<int> tileParts = new List<int>();
                            foreach (GameObject curOtherPart in moveTo.parts)
                            {
                                tileParts.Add(curOtherPart.GetComponent<PartBeh>().type);
                            }
                            if (theRules.CheckFullSet(tileParts) == true)
                            {
                                moveTo.state = TileState.PartsFlyBeforeRemove;
                                moveTo.Deselect();
                            }
                        }
                        return;
                    }
                }
                else
                if (rules.GetRulesType() == GameRulesType.Numbers)
                {
                    // Numbers rules combine both tiles' part types. If MergeTwoTiles succeeds,
                    // this tile is rebuilt from the merged list using board sprites in its own
                    // colour, with no flight, and the other tile is removed without counting
                    // progress. If it fails, the code falls through to Select.
                    GameRulesNumbers theRules = (GameRulesNumbers)rules;
                    List <int> tileParts = new List<int>();
                    foreach (GameObject curTilePart in this.parts)
                    {
                        tileParts.Add(curTilePart.GetComponent<PartBeh>().type);
                    }
                    foreach (GameObject curOtherTilePart in otherSelected.parts)
                    {
                        tileParts.Add(curOtherTilePart.GetComponent<PartBeh>().type);
                    }
                    List<TileArea> newTileParts = new List<TileArea>();
                    // we must check that we can merge values in list
                    if (theRules.MergeTwoTiles(tileParts, ref newTileParts) == true)
                    {
                        ClearParts();
                        foreach (TileArea curPart in newTileParts)
                        {
                            Sprite partSprite = brdArea.GetComponent<BoardAreaBeh>().GetPartSprite(curPart.sprite, this.iColor, false);
                            AddPart(partSprite, curPart.area, curPart.coords.x, curPart.coords.y, false, new Vector3(0, 0, 0), false);
                        }

                        otherSelected.ClearParts();
                        otherSelected.RemoveTile(false, false, false);
                        Select();
                        return;
                    }
                    tileParts.Clear();          
                }
            }

            // Full fill: the shape's parts fly into the hole tile marked as opposite parts, the
            // hole waits in PartsFlyBeforeRemove, and the shape is removed at once. Both tiles
            // count as progress, the shape now and the hole after the flight.
            if (needToMove) {
                GameConfig.soundMng.GetComponent<SoundMngrBeh>().PlayTileShift();
                // move forward and remove
                if (otherSelected.isHole) {
                    otherSelected.state = TileState.PartsFlyBeforeRemove;
                    foreach (GameObject curPart in parts) {
                        otherSelected.AddPart(curPart.GetComponent<SpriteRenderer>().sprite, curPart.GetComponent<PartBeh>().type, curPart.GetComponent<PartBeh>().x, curPart.GetComponent<PartBeh>().y, true, curPart.transform.position, true);
                    }
                    ClearParts();
                    RemoveTile(false, true, false);
                } else {
                    state = TileState.PartsFlyBeforeRemove;
                    foreach (GameObject curPart in otherSelected.parts) {
                        AddPart(curPart.GetComponent<SpriteRenderer>().sprite, curPart.GetComponent<PartBeh>().type, curPart.GetComponent<PartBeh>().x, curPart.GetComponent<PartBeh>().y, true, curPart.transform.position, true);
                    }
                    otherSelected.ClearParts();
                    otherSelected.RemoveTile(false, true, false);
                }
                Deselect();
            }
            else
            {
                Select();
            }
        }
    }
}
