/*
 * Drives a full-screen sprite overlay that either fades to a solid color or clears from it. Each
 * Create call sizes the sprite from the main camera, centres it at the origin and picks a state.
 * Update then moves the alpha linearly with elapsed time and switches to Done when the time runs
 * out; after that the alpha stays put until another call changes it. GetState exposes the state so
 * callers can check for Done.
 */
using UnityEngine;

public class FadeScreenBeh : MonoBehaviour
{
    static float fadeTime = 1.0f;
    static float lightTime = 1.0f;
    static Color defaultColor = new Color(0, 0, 0);
    
    FadeScreenState state = FadeScreenState.NotActive;
    float time = 0.0f;
    Color color = defaultColor;

    public void CreateFaded()
    {
        // Alpha 1 makes the screen fully covered. NotActive keeps Update from
        // changing it.
        const float opaqueAlpha = 1.0f;
        state = FadeScreenState.NotActive;
        gameObject.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, opaqueAlpha);
        // Width follows orthographicSize times aspect and height follows orthographicSize, so the
        // overlay resizes with the camera view.
        gameObject.transform.localScale = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * 20.0f + 1.0f, Camera.main.orthographicSize * 20.0f + 1.0f, 1.0f);
        gameObject.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        time = 0.0f;
    }

    /// <summary>
    /// When fade is true the overlay starts transparent and heads to opaque; when false it starts
    /// opaque and heads to transparent.
    /// </summary>
    public void Create(bool fade)
    {
        var alpha = 0.0f;
        if (fade)
        {
            alpha = 0.0f;
            state = FadeScreenState.Fading;
        }
        else
        {
            alpha = 1.0f;
            state = FadeScreenState.Lighting;
        }
        gameObject.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, alpha);
        gameObject.transform.localScale = new Vector3(Camera.main.orthographicSize * Camera.main.aspect * 20.0f + 1.0f, Camera.main.orthographicSize * 20.0f + 1.0f, 1.0f);
        gameObject.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
        time = 0.0f;
    }

    public void Create(bool fade, Color newColor)
    {
        // Stored before Create runs, so this call and every later call use the new color.
        color = newColor;
        Create(fade);
    }

    /// <summary>
    /// Restarts the clock, so on the next frame the overlay jumps back to nearly opaque, whatever
    /// its current alpha.
    /// </summary>
    public void StartLightening()
    {
        state = FadeScreenState.Lighting;
        time = 0.0f;
    }

    public FadeScreenState GetState()
    {
        return state;
    }

    public void Deactivate()
    {
        state = FadeScreenState.NotActive;
        gameObject.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, 0.0f);
    }

    void Start()
    {

    }

    void Update()
    {
        if ((state == FadeScreenState.NotActive) || (state == FadeScreenState.Done))
            return;

        time += Time.deltaTime;
        var alpha = 0.0f;
        if (state == FadeScreenState.Lighting)
        {
            // Once time passes the limit, the alpha is set exactly, so it never overshoots.
            // Midway, time 0.25 with lightTime 1 gives alpha 0.75.
            if (time > lightTime)
            {
                state = FadeScreenState.Done;
                alpha = 0.0f;
            }
            else
            {
                alpha = 1.0f - time / lightTime;
            }
        }
        if (state == FadeScreenState.Fading)
        {
            if (time > fadeTime)
            {
                state = FadeScreenState.Done;
                alpha = 1.0f;
            }
            else
            {
                alpha = time / fadeTime;
            }
        }
        gameObject.GetComponent<SpriteRenderer>().color = new Color(color.r, color.g, color.b, alpha);
    }
}
