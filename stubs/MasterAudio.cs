// Stand-in for the MasterAudio plug-in: no sound is played; it keeps and logs what it would play.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio
    {
        public static readonly List<string> Played = new List<string>();

        public static bool PlaySoundAndForget(string sType)
        {
            Debug.Log("MasterAudio play: " + sType);
            Played.Add(sType);
            return true;
        }
    }
}
