/*
 * Clamps a windowed game's aspect ratio between MinRatio and MaxRatio by resizing the window's
 * width whenever its size changes.
 */
using UnityEngine;

public class KeepAspect : MonoBehaviour {

    private float lastWidth, lastHeight;

    public float CurrentRatio;
	public float MaxRatio = 1.8619791f;
    public float MinRatio = 1.3333334f;

    void Update()
    {
        if (Screen.fullScreen)
             return;

        float CurrentWidth = Screen.width;
        float CurrentHeight = Screen.height;
        CurrentRatio = CurrentWidth/CurrentHeight;
        if (lastWidth != CurrentWidth || lastHeight != CurrentHeight)
        {
            // Width moves in 10-pixel steps while height is kept, so 1920x1000 (ratio 1.92)
            // shrinks to 1860x1000 (ratio 1.86).
            for (;CurrentWidth/CurrentHeight>MaxRatio;) CurrentWidth-=10; // restringe ratio máxima
            for (; CurrentWidth/CurrentHeight < MinRatio; ) CurrentWidth += 10;    // restringe ratio mínima

            CurrentRatio = CurrentWidth/CurrentHeight;

            Screen.SetResolution((int)CurrentWidth, (int)CurrentHeight, false);
        }

        // Stores the adjusted size, so once the window takes that size no further resize is
        // requested.
        lastWidth = CurrentWidth;
        lastHeight = CurrentHeight;
    }
}
