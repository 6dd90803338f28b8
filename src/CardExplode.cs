/*
 * Plays a card's destruction. The card is hidden at once while this effect shows its face, which a
 * clip rect wipes away as a lightning strip and particles sweep across it. The card is then taken
 * off the table, disabled and asked to free the cards beneath it, and it is destroyed after two
 * seconds.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class CardExplode : MonoBehaviour {
    public tk2dClippedSprite Sprite;
    public ParticleSystem Particle;
    public GameObject Lightning;

    void Start() {        
    }
    void Update() {
        
    }

    void OnEnable() {
    }

    public void Play(Card _card) {
        _card.transform.localScale = Vector3.zero;
        this.transform.localRotation = _card.transform.localRotation;
        this.Sprite.SetSprite(_card.frontSprite.CurrentSprite.name);
        MasterAudio.PlaySound("sfx_lightnig");
        this.Lightning.transform.localScale = new Vector3(1,0,1);
        // The lightning grows to full height over 0.3 s, then narrows to zero width starting at
        // 0.6 s.
        this.Lightning.transform.DOScale(new Vector3(1,-1,1),0.3f);
        this.Lightning.transform.DOScale(new Vector3(0,-1,1),0.3f).SetDelay(0.6f);
        this.Particle.transform.localPosition = new Vector3(0,-65,0);
        
        this.Particle.transform.DOLocalMoveY(65, 1.0f).SetDelay(0.3f).OnStart(
            () =>
            {
                Particle.Play();
            }
		);
        this.Sprite.ClipRect = new Rect(0,0,1,1);
        // Moving the clip rect's y from 0 to 1 over one second after a 0.3 s delay wipes the
        // sprite away; completion comes at 1.3 s, before the 2 s destroy.
        DOTween.To(()=> Sprite.ClipRect, x=> Sprite.ClipRect = x, new Rect(0,1,1,1), 1).SetDelay(0.3f).OnComplete(
            () =>
            {
                CardBoard.instance.Mesa.Remove(_card);                
                _card.transform.Translate(0, -1000, 0);
                _card.gameObject.SetActive(false);
                _card.LiberaCartasEmBaixo();
                Particle.Stop();
            }
        );
        Destroy(_card.gameObject,2.0f);
    }
}
