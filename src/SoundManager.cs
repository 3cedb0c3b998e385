/*
 * Keeps the two volume levels and a rising peg-clear pitch for the sounds that ContentLoader
 * loads. It also owns the single looping title music instance, so the music's volume can change
 * while it plays.
 */
using System;
using SilverArcade.SilverSprite;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Plays the game's effects at the effects volume and the looping title music at the music
    /// volume. Peg clears rise in pitch one step per clear until ResetPitch.
    /// </summary>
    class SoundManager
    {
        private static SoundManager myInstance;

        private float myBGMVolume = 1.0f;
        private float mySFXVolume = 1.0f;
        private float myPitch = 0.0f;
        private SoundEffectInstance myTitleMusic;

        private const float PITCH_STEP = 0.1f;
        private const float MAX_PITCH = 1.0f;

        public static SoundManager Instance()
        {
            if (myInstance == null)
                myInstance = new SoundManager();
            return myInstance;
        }

        private void Play(SoundEffect effect)
        {
            effect.Play(mySFXVolume, 0.0f, 0.0f);
        }

        public void PlayHit() { Play(ContentLoader.snd_hit); }

        public void PlayCrack() { Play(ContentLoader.snd_crack); }

        public void PlayBreak() { Play(ContentLoader.snd_break); }

        public void PlayDeath() { Play(ContentLoader.snd_death); }

        public void PlayMenuBeep() { Play(ContentLoader.snd_menubeep); }

        public void PlayLevelUnlockShatter() { Play(ContentLoader.snd_unlockshatter); }

        public void PlayPegClear()
        {
            ContentLoader.snd_pegclear.Play(mySFXVolume, myPitch, 0.0f);
            // The step is added after playing, so the first clear sounds at pitch 0 and the second
            // at 0.1, and Math.Min holds the pitch at MAX_PITCH after about ten clears.
            myPitch = Math.Min(myPitch + PITCH_STEP, MAX_PITCH);
        }

        public void ResetPitch()
        {
            myPitch = 0.0f;
        }

        public void PlayTitleMusic()
        {
            // Created once and reused, so repeated calls never start a second copy of the music.
            if (myTitleMusic == null)
            {
                myTitleMusic = ContentLoader.music_title.CreateInstance();
                myTitleMusic.IsLooped = true;
            }
            myTitleMusic.Volume = myBGMVolume;
            // A call while the music already plays only updates its volume.
            if (myTitleMusic.State != Microsoft.Xna.Framework.Audio.SoundState.Playing)
                myTitleMusic.Play();
        }

        /// <summary>
        /// Stored even before the music exists, and PlayTitleMusic applies it whenever it is
        /// called.
        /// </summary>
        public void ChangeBGMVolume(float volume)
        {
            myBGMVolume = volume;
            if (myTitleMusic != null)
                myTitleMusic.Volume = volume;
        }

        public void ChangeSFXVolume(float volume)
        {
            // Only sounds started after this call use the new volume.
            mySFXVolume = volume;
        }
    }
}
