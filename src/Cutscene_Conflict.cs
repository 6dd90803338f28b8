/*
 * Plays a timed intro. Once the black overlay has faded out, the intro object shrinks slowly over
 * 15 seconds while its label fades in, types out one character at a time and fades out again. When
 * the shrink tween completes, the next scene loads. Separately, the skip button slides in from the
 * right after three seconds.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class Cutscene_Conflict : MonoBehaviour
{
    public GameObject Intro1_1;
    public TextMeshPro labelIntro1_1;

    public SpriteFadeInOut Black;

    public GameObject btSkip;

    public string NextScene = "level";

    // Use this for initialization

    void Start()
    {
        Black.FadeOut(PlayIntro);
        Intro1_1.gameObject.SetActive(true);
        labelIntro1_1.gameObject.SetActive(true);
        // Alpha and visible character count both start at zero so the tweens in PlayIntro reveal
        // the text from nothing.
        labelIntro1_1.faceColor = new Color32(labelIntro1_1.faceColor.r, labelIntro1_1.faceColor.g, labelIntro1_1.faceColor.b, 0);
        labelIntro1_1.maxVisibleCharacters = 0;

        btSkip.transform.Translate(200, 0, 0);
        btSkip.transform.DOMoveX(btSkip.transform.position.x - 200, 1.0f).SetDelay(3).SetEase(Ease.OutBack);
    }

    void PlayIntro()
    {
        // Timings count from when the fade-out finishes: the label fades in at 0.5 s, its text is
        // fully typed at 10.5 s, it fades out at 12 s, and the scale tween ends at 15 s and loads
        // NextScene.
        Intro1_1.transform.DOScale(new Vector3(0.72f, 0.72f, 0.72f), 15).OnComplete(GoToMap);
        DOTween.ToAlpha(() => labelIntro1_1.faceColor, x => labelIntro1_1.faceColor = x, 1f, 0.2f).SetDelay(0.5f);
        DOTween.ToAlpha(() => labelIntro1_1.faceColor, x => labelIntro1_1.faceColor = x, 0f, 0.2f).SetDelay(12);
        DOTween.To(() => labelIntro1_1.maxVisibleCharacters, x => labelIntro1_1.maxVisibleCharacters = x, labelIntro1_1.text.Length, 10).SetDelay(0.5f);
    }

    void GoToMap()
    {
        Loading.instance.LoadLevel(NextScene, LoadingStyle.ScreenLoading);
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnDisable()
    {
        // DOTween.Clear removes every tween, not only this object's.
        DOTween.Clear();
    }
}
