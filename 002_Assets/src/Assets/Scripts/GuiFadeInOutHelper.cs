/*
 * Plays the alpha tween forward at start. While enabled, it answers GameEventManager.CameraFadeOut
 * by playing the tween in reverse after a 2.8 second delay, over 1.1 seconds.
 */
using UnityEngine;

public class GuiFadeInOutHelper : MonoBehaviour {
    public TweenAlpha myTween;
    // Use this for initialization
    void Start() 
    {
      CameraFadeIn();
    }
   
    void OnEnable()
    {
        GameEventManager.CameraFadeOut += CameraFadeOut;
    }
    void OnDisable()
    {
        GameEventManager.CameraFadeOut -= CameraFadeOut;
    }

    void CameraFadeIn()
    {
        myTween.enabled = true;
        myTween.Play();
    }

    void CameraFadeOut()
    {
        myTween.enabled = true;
        myTween.delay = 2.8f;
        myTween.duration = 1.1f;
        myTween.PlayReverse();
    }
}
