using UnityEngine;

/// <summary>
///   Field data store information about one level part(Tile with Gold changer Tile etc.)
/// </summary>
public class PartBeh : MonoBehaviour
{
  /// <summary>
  /// Plain data holder for one field part; the shown code gives it no behaviour.
  /// </summary>
  public int type; //Type of a tile (from ColorTile description)

  public float x; //x pos
  public float y; //y pos

  public bool moveToPos; //true - part will move on field on start of a game

  public float moveSpeed; //speed of part to start pos.

  /// <summary>
  /// Used once only, per the field description.
  /// </summary>
  public bool dontCountInStats;    //don't count in level statistics once
  
  public bool countAsOpposite;     //count in level statistics as an opposite tile

  private int color; //Color of part
  private int material; //Material of part
  private GameObject tile; //Static GameObject of a part

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
