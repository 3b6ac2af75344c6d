/*
 * Moves one star sprite and keeps an optional shadow copy in step with it, offset by shadowShift.
 * CreateFreeMove and CreateDestMove set the star's sprite, scale, position and shadow, and choose
 * its behavior type. Update moves MoveToPoint stars through the waypoint list: it spins and grows
 * them, and can fade them toward the last point. Owners poll IsFinished. The shadow is a separate
 * instance, destroyed through Clear, which OnDestroy also calls.
 */
using System.Collections.Generic;
using UnityEngine;


public class StarBeh : MonoBehaviour {
    /// <summary>
    /// Fixed offset of the shadow from the star, down and to the right.
    /// </summary>
    static Vector3 shadowShift = new Vector3(0.1f, -0.1f, 0.0f);
    /// <summary>
    /// Bounds of the random peak scale picked in CreateDestMove, so peaks fall between 0.8 and 1.8.
    /// </summary>
    static float minSizeScale = 0.8f;
    static float maxSizeScale = 1.8f;

    public GameObject shadowBase;
    public Sprite goldStarSprite;
    public Sprite blueStarSprite;

    GameObject shadow;
    List<WayPoint> wayPoints = new List<WayPoint>();
    Vector3 freeMoveVector;
    Vector3 gravityVector;
    float speedChange;
    float fadingSpeed;
    float fadingOverTime;
    bool fade;
    int iWayPoint;
    bool finished;
    float speed;
    float maxScale;
    float scale;
    /// <summary>
    /// Straight-line distance from start to dest; it is the base for the fade alpha.
    /// </summary>
    float wayLen;
    StarBehaviorType behType;

    Vector3 rotAngle;

    
    /// <summary>
    /// The star's speed is the magnitude of startVector, while its direction is a unit vector
    /// stored in freeMoveVector.
    /// </summary>
    public void CreateFreeMove(
        StarType starType,
        Vector3 start, 
        Vector3 startVector,
        Vector3 _gravityVector,
        float _speedChange,
        float _fadingSpeed,
        float _fadingOverTime,
        float _maxScale,
        bool explode, FlyingStars _parent) 
    {
        behType = StarBehaviorType.FreeMove;
        SetSprite(starType);
        speed = startVector.magnitude;
        finished = false;
        wayPoints.Clear();
        maxScale = _maxScale;
        scale = maxScale;
        if (explode) {
            Vector3 tmpPoint = start;
            // Explode mode aims at a random point within ±0.5 of start on x and y, giving a random
            // direction.
            tmpPoint.x = tmpPoint.x + 0.5f - Random.Range(0.0f, 1.0f);
            tmpPoint.y = tmpPoint.y + 0.5f - Random.Range(0.0f, 1.0f);
            freeMoveVector = tmpPoint - start;
        } else {
            freeMoveVector = startVector;
        }
        freeMoveVector.Normalize();
        transform.position = start;
        transform.localScale = new Vector3(scale, scale, scale);
        shadow = Instantiate(shadowBase, transform.position + shadowShift, Quaternion.identity);
        shadow.transform.localScale = transform.localScale;
        shadow.transform.rotation = transform.rotation;
        
    }

    public void CreateDestMove(
		StarType starType, 
		Vector3 start, float startShift, Vector3 dest, float _speed, 
		bool explode, FlyingStars _parent, 
		bool useShadow, bool _fade, bool trail)
	{
        behType = StarBehaviorType.MoveToPoint;
        SetSprite(starType);
        speed = _speed;
        finished = false;
        fade = _fade;
        wayLen = (dest - start).magnitude;
        wayPoints.Clear();
		Vector3 beforeDest = start;
		// Jitters start by up to ±startShift on each axis. For example, startShift 0.5 gives an
		// offset in [-0.5, 0.5].
		beforeDest.x += startShift - Random.Range(0.0f, startShift * 2.0f);
		beforeDest.y += startShift - Random.Range(0.0f, startShift * 2.0f);
        
		maxScale = Random.Range(minSizeScale, maxSizeScale);
		// Exploding stars begin at start at a quarter of maxScale and pass the jittered point
		// before dest. Other stars begin at the jittered point at full scale.
		if (explode) {
			wayPoints.Add(new WayPoint(start, speed, maxScale / 4.0f));
			wayPoints.Add(new WayPoint(beforeDest, speed, maxScale));
		} else {
			wayPoints.Add(new WayPoint(beforeDest, speed, maxScale));
		}
		wayPoints.Add(new WayPoint(dest, speed, maxScale));
		iWayPoint = 0;
		// The star is placed on waypoint 0 with that waypoint's scale. Update then finds it
		// already there and moves on to the next waypoint.
		scale = wayPoints[iWayPoint].scale;
		beforeDest = wayPoints[iWayPoint].point;
		transform.position = beforeDest;
		transform.localScale = new Vector3(scale, scale, scale);
        if (useShadow) {
            shadow = Instantiate(shadowBase, transform.position + shadowShift, Quaternion.identity);
            shadow.transform.localScale = transform.localScale;
            shadow.transform.rotation = transform.rotation;
        } else {
            shadow = null;
        }
		// Expects a TrailRenderer on this object whenever trail is false.
		if (!trail) {
			gameObject.GetComponent<TrailRenderer>().enabled = false;
		}
	}

    /// <summary>
    /// Only Gold and Blue change the sprite; any other StarType keeps the current one.
    /// </summary>
    private void SetSprite(StarType starType) {
        if (starType == StarType.Gold) {
            gameObject.GetComponent<SpriteRenderer>().sprite = goldStarSprite;
        }
        if (starType == StarType.Blue) {
            gameObject.GetComponent<SpriteRenderer>().sprite = blueStarSprite;
        }
    }

    public void Clear() {
        Destroy(shadow);
    }

    public bool IsFinished() {
        return finished;
    }

    void OnDestroy() {
        Clear();
    }

    void Start () {}

    void Update () {
        if (finished) {
            return;
        }
        if (behType == StarBehaviorType.MoveToPoint) {
            if (wayPoints.Count > 0) {
                Vector3 dest = wayPoints[iWayPoint].point;
                Vector3 vecDir = dest - transform.position;
                // Arrival within GameConfig.epsilon snaps the star onto the point. The last
                // waypoint marks the star finished; any other moves the target on by one.
                if (vecDir.magnitude < GameConfig.epsilon) {
                    transform.position = dest;
                    if (iWayPoint == wayPoints.Count - 1) {
                        finished = true;
                    } else {
                        iWayPoint++;
                    }
                } else {
                    speed = wayPoints[iWayPoint].speed;
                    maxScale = wayPoints[iWayPoint].scale;
                    float finalSpeed = Time.deltaTime * speed;
                    // The step is clamped to the remaining distance, so the star never overshoots
                    // a waypoint.
                    if (finalSpeed > vecDir.magnitude) {
                        finalSpeed = vecDir.magnitude;
                    }
                    vecDir.Normalize();
                    transform.position = transform.position + vecDir * finalSpeed;
                    // Spins at 220 degrees per second around z.
                    transform.Rotate(new Vector3(0.0f, 0.0f, 1.0f), 220.0f * Time.deltaTime);
                    // Scale grows by a factor of (1 + 4·dt) each frame, capped at the current
                    // waypoint's scale. For example, scale 0.3 with dt 0.02 becomes 0.324.
                    scale = scale * (1.0f + 4.0f * Time.deltaTime);
                    if (scale > maxScale) {
                        scale = maxScale;
                    }
                    transform.localScale = new Vector3(scale, scale, scale);
                    if (shadow != null) {
                        shadow.transform.position = transform.position + shadowShift;
                        shadow.transform.localScale = transform.localScale;
                        shadow.transform.rotation = transform.rotation;
                    }
                }
                if (fade) {
                    // Alpha is the remaining distance to the final point over wayLen: 1 at start,
                    // falling to 0 at dest. It can go above 1 when the jittered point lies farther
                    // from dest than start does.
                    float alpha = (wayPoints[wayPoints.Count - 1].point - transform.position).magnitude / wayLen;
                    gameObject.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                    if (shadow != null) {
                        shadow.GetComponent<SpriteRenderer>().color = new Color(1.0f, 1.0f, 1.0f, alpha);
                    }
                }
            }
        }
    }
}
