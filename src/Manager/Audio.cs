/*
 * Owns one AudioSource, added in Awake, through which game sounds are played. Short effects go
 * through PlayOneShot, while one looping clip can be set with PlayAudioRepeat and halted with
 * Stop. Clips load by name from the Resources "Sound" folder, and global mute follows the "sound"
 * switch by setting the listener volume.
 */
using UnityEngine;

namespace Manager
{
    class Audio: Singleton<Audio>
    {
        
        public AudioSource audioSource;

        private void Awake()
        {
            //Init source
            audioSource = gameObject.AddComponent<AudioSource>();
            // Applies the saved sound switch at start; ResetSound must be called again after the
            // switch changes.
            ResetSound();
        }

        public void ResetSound()
        {
            if (Switcher.Get("sound"))
            {
                // AudioListener.volume is global, so this mutes or unmutes every source in the
                // scene, not just this one.
                AudioListener.volume = 1;
            }
            else
            {
                AudioListener.volume = 0;
            }
        }

        public void PlayAudio(AudioClip audio)
        {
            //Set audio new
            if (audioSource == null)
            {
                audioSource = GetComponent<AudioSource>();
            }
            // PlayOneShot lets effects overlap each other and any looping clip without replacing
            // audioSource.clip.
            audioSource.PlayOneShot(audio);
        }

        public void PlayAudio(string audioName)
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/" + audioName);
            PlayAudio(audio);
        }

        public void PlayAudioRepeat(string audioName)
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/" + audioName);
            // Replaces whatever clip was set before, so only one loop plays at a time on this
            // source.
            audioSource.clip = audio;
            audioSource.loop = true;
            audioSource.Play();
        }
        public void Stop()
        {
            audioSource.Stop();
        }

        //hàm play sound click
        public void PlaySoundClick()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/Click");
            PlayAudio(audio);
        }

        //hàm play sound join
        public void PlaySoundJoin()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/Join");
            PlayAudio(audio);
        }

        public void PlaySoundDiv()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/ChiaBai");
            PlayAudio(audio);
        }

        //hàm play sound UpDown
        public void PlaySoundUpDown()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/UpDown");
            PlayAudio(audio);
        }
        //hàm play sound HitCard
        public void PlaySoundHitCard()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/HitCard");
            PlayAudio(audio);
        }
        //hàm play sound SortCard
        public void PlaySoundSortCard()
        {
            AudioClip audio = Resources.Load<AudioClip>("Sound/SortCard");
            PlayAudio(audio);
        }
       
    }

}
