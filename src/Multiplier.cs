/*
 * Animates the combo display from Level.instance's multiplier values and CardBoard.instance's
 * combo count. On each fixed step it maps the base multiplier, and the base plus the additive
 * bonus, onto positions from 0 to 1 and eases them. Those positions drive two radial bars, while
 * the values also drive a text readout and the visibility of the glow bar and the end-combo
 * button. The combo label slides down when a combo starts and back up when it ends.
 */
using UnityEngine;
using ArabicSupport;
using DG.Tweening;

public class Multiplier : MonoBehaviour 
{
    public TMPro.TextMeshPro labelCombo;
    public bool labelMultiplierVisible = false;

    public TMPro.TextMeshPro labelCurrentMultiplier;

    public tk2dClippedSprite fillBarGlow;

    public tk2dRadialSprite fillCircleBar;
    public tk2dRadialSprite fillCircleBarAdditive;

	public float CurrentPos=0;
	public float CurrentPosAdditive = 0;

	public ParticleSystem GlowParticle;

	public static Multiplier instance;


	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
		// Infinite yoyo tweens pulse the additive bar toward half alpha and the glow bar toward
		// 0.7 alpha, and back again.
		DOTween.To(()=> fillCircleBarAdditive.color, x=> fillCircleBarAdditive.color = x, new Color(1,1,1,0.5f), 0.3f).SetLoops(-1, LoopType.Yoyo);
		DOTween.To(()=> fillBarGlow.color, x=> fillBarGlow.color = x, new Color(1,1,1,0.7f), 1f).SetLoops(-1, LoopType.Yoyo);
		labelCombo.transform.localPosition = new Vector3(88f, 10f, 3f);
	}
	
	void FixedUpdate () 
	{
		// Maps a multiplier of 1 to position 1 and ComboMultiplierMax to 0; with a maximum of 5
		// and a multiplier of 3, the position is 1 - 2/4 = 0.5.
		float Pos = (1f - ((Level.instance.ComboMultiplier - 1f) / (Level.instance.ComboMultiplierMax-1f)));
		
		// The combined multiplier is clamped to at most ComboMultiplierMax before it is mapped, so
		// this position does not drop below 0.
		float PosAdditive = (1f - ((Mathf.Clamp(Level.instance.ComboMultiplier + Level.instance.ComboMultiplierAdditive, 0f, Level.instance.ComboMultiplierMax) - 1f) / (Level.instance.ComboMultiplierMax-1f)));

		// A rising position (a falling multiplier) snaps at once, while a falling one eases in
		// through the lerps below.
		if (Pos > CurrentPos){
			CurrentPos = Pos;
		}

		if (PosAdditive > CurrentPosAdditive){
			CurrentPosAdditive = PosAdditive;
		}

		// Inside FixedUpdate, Time.deltaTime is the fixed step, e.g. 0.02, so each step closes
		// about 2% of the remaining gap.
		CurrentPos = Mathf.Lerp(CurrentPos, Pos, Time.deltaTime);
		CurrentPosAdditive = Mathf.Lerp(CurrentPosAdditive, PosAdditive, Time.deltaTime);
      
		labelCurrentMultiplier.text = (Level.instance.ComboMultiplier + Level.instance.ComboMultiplierAdditive).ToString("0.0");

		labelCombo.text = "" + CardBoard.instance.Stats.CardsCombo;

		// The flag makes each slide tween start once per change rather than on every step.
		if (!labelMultiplierVisible && CardBoard.instance.Stats.CardsCombo > 0){
			labelMultiplierVisible = true;
			labelCombo.transform.DOLocalMoveY(-37f,0.5f).SetEase(Ease.OutExpo);
		}

		if (labelMultiplierVisible && CardBoard.instance.Stats.CardsCombo <= 0){
			labelMultiplierVisible = false;
			labelCombo.transform.DOLocalMoveY(10f,0.5f).SetEase(Ease.InOutExpo);
		}



		fillBarGlow.gameObject.SetActive(Level.instance.ComboMultiplierAdditive != 0);

        // Position 1 gives SetValue(0.9) and position 0 gives 0.1, so the bars never reach fully
        // empty or fully full.
        fillCircleBar.SetValue(1f - Mathf.Lerp(0.1f, 0.9f, 1f - CurrentPos));
        fillCircleBarAdditive.SetValue(1f - Mathf.Lerp(0.1f, 0.9f, 1f - CurrentPosAdditive));


		Level.instance.btEndCombo.gameObject.SetActive(Level.instance.ComboMultiplierAdditive > 0);
	}
}
