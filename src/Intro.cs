/*
 * Plays a two-part timed intro once the black overlay has faded out. First the first picture zooms
 * slowly while its caption fades in and types out. At 12 seconds the second picture and its four
 * sprites take over with their own typed caption, and at 30 seconds the map scene loads. Start
 * hides all text and sprites before the fade begins. Every timing is a delay counted from the
 * fade's completion, so moving one step means shifting the later ones.
 */
using UnityEngine;
using I2.Loc;
using TMPro;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class Intro : MonoBehaviour
{
    public GameObject Intro1_1;
    public GameObject Intro1_2;
    public TextMeshPro labelIntro1_1;
    public TextMeshPro labelIntro1_2;
    public SpriteRenderer sp1Intro1_2;
    public SpriteRenderer sp2Intro1_2;
    public SpriteRenderer sp3Intro1_2;
    public SpriteRenderer sp4Intro1_2;
    public SpriteFadeInOut Black;
    public GameObject btSkip;
    // Use this for initialization
    void Start()
    {
        this.Black.FadeOut(this.PlayIntro);
        this.Intro1_1.gameObject.SetActive(true);
        this.labelIntro1_1.gameObject.SetActive(true);
        this.Intro1_2.gameObject.SetActive(false);
        this.labelIntro1_2.gameObject.SetActive(true);
        this.labelIntro1_1.faceColor = new Color32(this.labelIntro1_1.faceColor.r, this.labelIntro1_1.faceColor.g, this.labelIntro1_1.faceColor.b, 0);
        this.labelIntro1_2.faceColor = new Color32(this.labelIntro1_1.faceColor.r, this.labelIntro1_1.faceColor.g, this.labelIntro1_1.faceColor.b, 0);
        this.sp1Intro1_2.color = new Color(1, 1, 1, 0);
        this.sp2Intro1_2.color = new Color(1, 1, 1, 0);
        this.sp3Intro1_2.color = new Color(1, 1, 1, 0);
        this.sp4Intro1_2.color = new Color(1, 1, 1, 0);
        this.labelIntro1_1.maxVisibleCharacters = 0;
        this.labelIntro1_2.maxVisibleCharacters = 0;
        this.btSkip.transform.Translate(200, 0, 0);
        btSkip.transform.DOMoveX(btSkip.transform.position.x - 200, 1).SetEase(Ease.OutBack).SetDelay(3);

    }

    void PlayIntro()
    {
        Intro1_1.transform.DOScale(new Vector3(0.72f,0.72f,0.72f), 15f);
        DOTween.ToAlpha(() => this.labelIntro1_1.faceColor, x => this.labelIntro1_1.faceColor = x, 1, 0.2f).SetDelay(0.5f);
        // Fades the first caption out at 12 seconds, then shows the second picture and hides the
        // first caption; the first picture itself stays active.
        DOTween.ToAlpha(() => this.labelIntro1_1.faceColor, x => this.labelIntro1_1.faceColor = x, 0, 0.2f).SetDelay(12f).OnComplete(delegate {
                this.Intro1_2.gameObject.SetActive(true);
                this.labelIntro1_1.gameObject.SetActive (false);
            });
        // Reveals one character at a time up to the text's length, over 10 seconds.
        DOTween.To(() => this.labelIntro1_1.maxVisibleCharacters, x => this.labelIntro1_1.maxVisibleCharacters = x, this.labelIntro1_1.text.Length, 10).SetDelay(0.5f);

        DOTween.ToAlpha(() => this.sp1Intro1_2.color, x => {
            this.sp1Intro1_2.color = x;
            this.sp2Intro1_2.color = x;
            this.sp3Intro1_2.color = x;
            this.sp4Intro1_2.color = x; }, 1, 2).SetDelay(12);
        Intro1_2.transform.DOScale(new Vector3(0.72f, 0.72f, 0.72f), 15f).SetDelay(12f);
        DOTween.To(() => this.labelIntro1_2.maxVisibleCharacters, x => this.labelIntro1_2.maxVisibleCharacters = x, this.labelIntro1_2.text.Length, 14).SetDelay(12.5f);

        DOTween.ToAlpha(() => this.labelIntro1_2.faceColor, x => this.labelIntro1_2.faceColor = x, 1, 0.2f).SetDelay(12.5f);
        // The second caption fades out at 30 seconds, after its 14-second reveal that began at
        // 12.5, and its completion loads the map.
        DOTween.ToAlpha(() => this.labelIntro1_2.faceColor, x => this.labelIntro1_2.faceColor = x, 0, 0.2f).SetDelay(30).OnComplete(GoToMap);
    }

    void GoToMap()
    {
        Loading.instance.LoadLevel("map", LoadingStyle.ScreenLoading);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnDisable()
    {
        // Clears every DOTween tween, not only this scene's, so pending intro callbacks such as
        // GoToMap cannot fire once the object is disabled.
        DOTween.Clear();
    }
}
