/*
 * Drives a needle gauge whose value sits between 0 and 1. The value falls steadily each frame and
 * is pushed upward only while a boost set by Maximize is active. Create must run first, since it
 * sets the fall rate and angle range and spawns the arrow, back and front objects that Update
 * turns and OnDestroy removes.
 */
using UnityEngine;

public class ArrowGaugeBeh : MonoBehaviour
{
  public GameObject arrowBase;
  public GameObject backBase;
  public GameObject frontBase;

  private GameObject arrow;
  private GameObject back;
  private GameObject front;

  private float maxValue;
  private float value;
  private float fallInSec;
  private float plusMaxChange;
  private float plusChange;
  private float minAngle;
  private float maxAngle;
  private float anglePerValue;
  private Vector3 rotation;

  public void Create(Vector3 position, Vector3 _rotation, float _startValue, float _fallInSec,
                     float _minAngle, float _maxAngle)
  {
    rotation = _rotation;
    maxValue = 1;
    value = _startValue;
    fallInSec = _fallInSec;
    // The boost is ten times the fall rate, so the value rises at nine times the fall rate; with
    // fallInSec 0.1 it climbs 0.9 per second.
    plusMaxChange = fallInSec * 10;
    minAngle = _minAngle;
    maxAngle = _maxAngle;
    anglePerValue = (maxAngle - minAngle) / maxValue;
    transform.Rotate(rotation);

    arrow = Instantiate(arrowBase, position, Quaternion.identity);
    arrow.transform.Rotate(rotation);

    back = Instantiate(backBase, position, Quaternion.identity);
    back.transform.Rotate(rotation);

    front = Instantiate(frontBase, position, Quaternion.identity);
    front.transform.Rotate(rotation);
  }

  void OnDestroy()
  {
    Destroy(arrow);
    Destroy(back);
    Destroy(front);
  }

  // Start is called before the first frame update
  void Start() {
  }

  // Update is called once per frame
  void Update() {
    float change = Time.deltaTime * (plusChange - fallInSec);
    value += change;

    if (value < 0)
      value = 0;

    // Reaching the top ends the boost, so the gauge starts falling again from 1 until Maximize is
    // called again.
    if (value > maxValue)
    {
      value = maxValue;
      plusChange = 0;
    }

    float angle = minAngle + anglePerValue * value;
    // The gauge angle is turned into a Z rotation counted from 90 degrees; with minAngle 0,
    // maxAngle 180 and value 0.5, angle is 90 and angleZ is 0.
    float angleZ = 90 - angle;
    arrow.transform.localEulerAngles = new Vector3(0, 0, angleZ) + rotation;
  }

  public bool IsZero()
  {
    return value < GameConfig.epsilon;
  }

  public void Maximize()
  {
    plusChange = plusMaxChange;
  }
}
