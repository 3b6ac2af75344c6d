/*
 * Keeps a sprite on a parent object while it pulses in size and spins about the z axis. Create
 * must run before the first Update, because Update reads the parent and the scale limits that
 * Create stores. Each frame the glow's size is its pulsing scale times the parent's x scale.
 */
using UnityEngine;

public class HatGlowBeh : MonoBehaviour {
    static float scaleChangePerSec = 0.1f;
    static float deltaHeight = -0.2f;

    float rotAngle;
    float scale;
    float minScale, maxScale;
    float deltaScale;

    GameObject parent;

    bool compHeight;

    public void Create(GameObject _parent, bool _compHeight, float startAngle, float _rotAngle, float startScale,
                        float _minScale, float _maxScale) {
        parent = _parent;
        compHeight = _compHeight;
        rotAngle = _rotAngle;
        minScale = _minScale;
        maxScale = _maxScale;

        scale = startScale;
        deltaScale = scaleChangePerSec;


        // With compHeight the glow sits below the parent by 0.2 units per unit of the parent's x
        // scale, e.g. a parent x scale of 2 lowers it by 0.4.
        if(compHeight)
            transform.position = parent.transform.position + new Vector3(0, deltaHeight * parent.transform.localScale.x, 0);
        else
            transform.position = parent.transform.position;

        transform.Rotate(new Vector3(0, 0, startAngle));
        // The unscaled start scale is applied here; the first Update multiplies it by the parent's
        // x scale.
        transform.localScale = new Vector3(scale, scale, scale);
    }

    void Start () {
		
	}
	
	void Update () {
        if (compHeight)
            transform.position = parent.transform.position + new Vector3(0, deltaHeight * parent.transform.localScale.x, 0);
        else
            transform.position = parent.transform.position;

        // The scale moves 0.1 per second. On passing a limit it is clamped and the direction
        // flips, so it bounces between the limits: from 0.5 to 1.0 takes 5 seconds.
        scale += deltaScale * Time.deltaTime;

        if (scale > maxScale) {
            scale = maxScale;
            deltaScale = -scaleChangePerSec;
        }
        if (scale < minScale) {
            scale = minScale;
            deltaScale = scaleChangePerSec;
        }

        float useScale = scale * parent.transform.localScale.x;

        transform.localScale = new Vector3(useScale, useScale, useScale);

        transform.Rotate(new Vector3(0, 0, rotAngle * Time.deltaTime));
    }
}
