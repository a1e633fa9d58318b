/*
 * Turns a game event into a reaction for one participant. Action asks its own Emotion for a random
 * sprite and its own Voice for a clip, then hands each result that is not null to RealPlay, tagged
 * with this object's index.
 */
using System;
using UnityEngine;

namespace AILab
{
    public class Analyze
    {
        private int index;
        private Emotion myEmotion;
        private Voice myVoice;
        private RealPlay context;
        public Analyze(RealPlay realPlay, int i)
        {
            myEmotion = new Emotion();
            myVoice = new Voice();
            context = realPlay;
            index = i;
        }
        /// <summary>
        /// A null sprite or clip only skips that half, so a voice can still play when no emotion
        /// matches the event.
        /// </summary>
        public void Action(EventHit action)
        {
            Sprite spriteEmotion = myEmotion.GetEmotionSprite(action);
            AudioClip[] audio = myVoice.GetVoiceAudio(action);
            if (spriteEmotion != null)
            {
                context.ShowEmotion(index, spriteEmotion);
            }
            if (audio != null)
            {
                context.PlayVoice(index, audio);
            }
        }
        private void SetEnviroment() { }
    }
}
