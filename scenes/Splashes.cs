// Scenes publishersplash, splash and musicsfx.
using DarkTonic.MasterAudio;
using UnityEngine;

public static class Splashes
{
    [Scene("publishersplash")]
    public static void PublisherSplash()
    {
        Build.CameraAndUI();
        var g = Build.Obj("PublisherSplash");
        var splash = g.AddComponent<PublisherSplash>();
        splash.Black = Build.Black(g);
        // The renderer starts with no sprite, and Splash1 is only kept on the component.
        splash.SplashSprites = Build.Obj("SplashSprites", g).AddComponent<SpriteRenderer>();
        splash.Splash1 = new Sprite("Splash1");

        var snow = Build.Obj("SnowCamera");
        var snowCamera = snow.AddComponent<SnowCamera>();
        snowCamera.Snow = Build.Obj("Snow", snow, 0, 0, -60);
        snowCamera.Snow.AddComponent<ParticleSystem>();
        // ParticleMaterial holds the MeshRenderer added to the Snow object, not a material.
        snowCamera.ParticleMaterial = snowCamera.Snow.AddComponent<MeshRenderer>();
    }

    [Scene("splash")]
    public static void Splash()
    {
        Build.CameraAndUI();
        var g = Build.Obj("Splash");
        var splash = g.AddComponent<Splash>();
        splash.Logo = Build.Obj("Logo", g).AddComponent<SpriteRenderer>();
        splash.Logo.sprite = new Sprite("logo");
        splash.Black = Build.Black(g);
    }

    [Scene("musicsfx")]
    public static void MusicSfx()
    {
        Build.CameraAndUI();
        var audio = Build.Obj("MasterAudio").AddComponent<MasterAudio>();
        // The scene holds only the camera and UI and this audio object, with one playlist named
        // Snow.
        audio.playlists.Add("Snow");
    }
}
