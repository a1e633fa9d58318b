/*
 * Keeps one shared table from time of day ("morning", "afternoon", "night") to background track
 * names. The private constructor fills it once. Callers pick a random track from a slot, either as
 * a bare name or as a resource path under "Sound/background".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Audio
{
    public class Background
    {
        private static Dictionary<string, List<string>> Day = new Dictionary<string, List<string>>();
        /// <summary>
        /// Must stay declared after Day: static fields initialize in text order, so the constructor
        /// run here writes into a dictionary that already exists.
        /// </summary>
        private static readonly Background ThisBackground = new Background();
        private const string Url = "Sound/background";
        Background()
        {
            Day["morning"] = new List<string>() {
                "catchy-comedy-jazz"
            };
            Day["afternoon"] = new List<string>() {
                "grenadier-jazz"
            };
            Day["night"] = new List<string>() {
                "grenadier-jazz"
            };
        }
        public static Background GetBackground()
        {
            return ThisBackground;
        }
        public string GetBackgroundAudioName(string day)
        {
            // An unknown key throws KeyNotFoundException; with one track per slot the index is
            // always 0.
            int count = Day[day].Count;
            int randomIndex = Random.Range(0, count);
            return Day[day][randomIndex];
        }
        public string GetBackgroundAudioUrl(string day)
        {
            int count = Day[day].Count;
            int randomIndex = Random.Range(0, count);
            // Picks independently of GetBackgroundAudioName, e.g. "morning" gives
            // "Sound/background/catchy-comedy-jazz".
            return Url + "/" + Day[day][randomIndex];
        }
    }
}
