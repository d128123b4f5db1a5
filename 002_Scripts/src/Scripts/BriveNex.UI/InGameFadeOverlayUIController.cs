/*
 * Animates the alpha of a full-screen black image with coroutines, clearing it in FadeIn and
 * darkening it in FadeOut. Each fade stops any fade that is running, records a "fading" state,
 * then sets the final state and runs a one-shot callback when done. Init sets the static instance
 * and leaves the overlay opaque and active, so the screen starts covered until a FadeIn is called.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using BriveNex.UI;

public class InGameFadeOverlayUIController : UIController
{
    public enum FadeStates
    {
        FadingIn,
        FadingOut,
        FadedIn,
        FadedOut
    }

    static InGameFadeOverlayUIController _singleton;
 
    [SerializeField]
    Image _overlayImage;

    System.Action _callback;
    
    public static InGameFadeOverlayUIController Instance {
        get {
            return _singleton; 
        }
    }

    FadeStates _currentFadeState = FadeStates.FadedOut;
    public static FadeStates CurrentFadeState {
        get {
            // The value is read through the static instance, so calling this before Init
            // dereferences null.
            return Instance._currentFadeState;
        }
    }

    public override void Init(UIManager manager, UICanvas canvas)
    {
        base.Init(manager, canvas);
        _singleton = this;
        _overlayImage.color = Color.black;
        IsActive = true;
    }
    
    public void FadeIn(float time, System.Action callback = null)
    {
        // A new fade overwrites the stored callback, so the callback of an interrupted fade never
        // runs.
        _callback = callback;
        IsActive = true;
        StopAllCoroutines();
        _currentFadeState = FadeStates.FadingIn;
        StartCoroutine(FadeInCoroutine(time));
    }

    public void FadeOut(float time, System.Action callback = null)
    {
        _callback = callback;
        IsActive = true;
        StopAllCoroutines();
        _currentFadeState = FadeStates.FadingOut;
        StartCoroutine(FadeOutCoroutine(time));
    }

    System.Collections.IEnumerator FadeOutCoroutine(float time = 1.0f)
    {
        _overlayImage.color = Color.black;
        float startTime = Time.time;

        while((Time.time - startTime) < time)
        {
            // Alpha is the elapsed fraction of the duration, so with time 2 and 0.5 s elapsed it
            // is 0.25. When time is zero or less, the loop is skipped.
            float _alpha = (Time.time - startTime) / time;
            Color overlayColor = new Color(0.0f, 0.0f, 0.0f, _alpha);
            _overlayImage.color = overlayColor;
            yield return new WaitForEndOfFrame();
        }
        _currentFadeState = FadeStates.FadedOut;

        if(_callback != null)
        {
            _callback();
        }
        _callback = null;
        yield return 0;
    }

    System.Collections.IEnumerator FadeInCoroutine(float time = 1.0f)
    {
        _overlayImage.color = Color.black;
        float startTime = Time.time;

        while ((Time.time - startTime) < time)
        {
            float _alpha = (Time.time - startTime) / time;
            // The fraction is inverted here, so with time 1 and 0.25 s elapsed the overlay alpha
            // is 0.75.
            Color overlayColor = new Color(0.0f, 0.0f, 0.0f, 1.0f - _alpha);
            _overlayImage.color = overlayColor;
            yield return new WaitForEndOfFrame();
        }
        _currentFadeState = FadeStates.FadedIn;

        if(_callback != null)
        {
            _callback();
        }
        _callback = null;
        // Only fade-in hides the controller; after a fade-out it stays active, so the dark overlay
        // keeps covering the screen.
        IsActive = false;
        yield return 0;
    }
}
