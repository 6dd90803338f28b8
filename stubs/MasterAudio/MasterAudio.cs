// Stand-in for Master Audio (DarkTonic.MasterAudio): no sound is made; each sound played is printed,
// and the volumes and playlist fades are kept.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;
        public static float MasterVolumeLevel = 1;
        public static float PlaylistMasterVolume = 1;
        public static bool IsWarming { get { return false; } }
        public List<string> playlists = new List<string>();
        public static Dictionary<string, float> PlaylistVolumes = new Dictionary<string, float>();

        public static MasterAudio SafeInstance { get { return instance ? instance : null; } }

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public static void PlaySound(string sound, float volumePercentage = 1, float? pitch = null, float delaySoundTime = 0,
            string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
        {
            Engine.Print("sound: " + sound + (delaySoundTime > 0 ? " (delay " + delaySoundTime.ToString("0.##", CultureInfo.InvariantCulture) + ")" : ""));
        }

        /// <summary>
        /// The volume is set at once and the fade time is ignored; Master Audio fades the playlist
        /// over that time.
        /// </summary>
        public static void FadePlaylistToVolume(string playlist, float volume, float time) { PlaylistVolumes[playlist] = volume; }
    }
}
