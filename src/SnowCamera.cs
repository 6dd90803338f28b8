/*
 * Keeps a snow effect alive across scenes. It turns the effect and the "Snow" playlist on in the
 * splash, main menu and map scenes or during loading, and off elsewhere.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class SnowCamera : MonoBehaviour {
	public GameObject Snow;
	public bool Tocando;
	public Color color = new Color(1,1,1,0.6f);
	public bool Ativa = true;
	public Renderer ParticleMaterial;
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(gameObject);
	}
	
	void FixedUpdate () {
		Ativa = Application.loadedLevelName == "splash" 
				||
				Application.loadedLevelName == "mainmenu" 
				||
				Application.loadedLevelName == "map"
				||
				(Loading.instance != null && Loading.instance.LoadingNow);
		// The snow object is hidden only once the fade-out tween reaches full transparency.
		Snow.gameObject.SetActive(color != new Color(1,1,1,0));
		// Tocando limits each fade to one start per change of Ativa.
		if (Ativa && !Tocando)
		{
			Tocando = true;
			MasterAudio.FadePlaylistToVolume("Snow",1,0.3f);
			DOTween.To(()=> color, x=> color = x, new Color(1,1,1,0.6f), 0.3f);
		}
		if (!Ativa && Tocando)
		{
			Tocando = false;
			MasterAudio.FadePlaylistToVolume("Snow",0,0.3f);
			DOTween.To(()=> color, x=> color = x, new Color(1,1,1,0), 0.1f);
		}
		var loadingFade = 1f;
		// Outside the main menu, once the loader's Saindo is set, the particle tint follows the
		// loading background's alpha.
		if (Application.loadedLevelName != "mainmenu")
			loadingFade = Loading.instance != null && Loading.instance.Saindo ? Loading.instance.BackGround.color.a : 1;

		ParticleMaterial.material.SetColor("_TintColor", new Color(1,1,1, color.a * loadingFade));
	}
}
