/*
 * Keeps a sliding window of palette indices that random tile colors are drawn from. Each completed
 * tile moves both window edges forward by fixed float steps, with the end clamped at the last
 * palette index.
 */
using UnityEngine;

public class ColorsProgress
{
    int paletteMax; //The last index in pallette

    float wndStart;
    float wndEnd;

    float wndStartChange;
    float wndEndChange;
    
    public ColorsProgress(int paletteSize, int wndSize, float _wndStartChange, float _wndEndChange)
    {
        paletteMax = paletteSize - 1;

        wndStart = 0;
        wndEnd = wndSize - 1;

        wndStartChange = _wndStartChange;
        wndEndChange = _wndEndChange;

        if (wndSize < 1)
        {
            Debug.LogError("Colors window size less than 1.");
            return;
        }

        if (paletteSize < 1 || wndSize > paletteSize)
        {
            Debug.LogError("Colors window size less than 1.");
            return;
        }
    }

    public int GetRandomColor()
    {        
        // Casting truncates each edge, so a window from 0.6 to 2.4 yields 0, 1 or 2.
        int firstIndex = (int)(wndStart);
        int lastIndex = (int)(wndEnd);

        return Random.Range(firstIndex, lastIndex + 1); //+1: Max is exclusive 
    }

    public void CompleteTile()
    {
        wndStart += wndStartChange;
        wndEnd += wndEndChange;

        if (wndEnd > paletteMax)
            wndEnd = paletteMax;

        // Once the end sits at paletteMax and the start keeps advancing, this pins the window to a
        // single index.
        if (wndStart > wndEnd)
            wndStart = wndEnd;
    }
}
