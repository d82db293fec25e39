/*
 * Loads and plays the game's audio: background songs go through the MediaPlayer, and sound effects
 * come from XACT sound banks registered by name and driven by one AudioEngine. The constructor
 * loads six songs and reads the Music and Sound categories. AddWaveBank and AddSoundBank then
 * register banks, and Play and Stop look a bank up by name before acting. Update must run every
 * frame, because it steps a fade started by FadeLevelMusic and also advances the engine.
 * PlayLevelMusic and Update share currentTrack and bFadeMusic, so a requested song is not
 * restarted and starting a song cancels a fade.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;

namespace Crystal_Hunters
{
    public class AudioManager
    {
        private AudioEngine audioEngine;
        /// <summary>
        /// Banks are kept as name and bank pairs in the order they were added, and GetSoundBank
        /// searches them in that order, so of two banks with the same name only the first is ever
        /// found.
        /// </summary>
        private List<KeyValuePair<string, SoundBank>> soundBanks;

        //stores wave banks
        private List<KeyValuePair<string, WaveBank>> waveBanks;

        private AudioCategory musicCategory;
        private AudioCategory soundCategory;

        //MSC is music source
        private Song mscMenuMusic;
        private Song mscCaves;
        private Song mscForest;
        private Song mscCastle;
        private Song mscCrystalCaves;
        private Song mscCreditsMusic;

        /// <summary>
        /// Only the cue named Load_Idle is cached here, because it is paused and resumed rather
        /// than started again; other cues are played and not kept.
        /// </summary>
        private Cue sndLoadIdle;

        /// <summary>
        /// Index of the song now playing, 0 to 5 as set in PlayLevelMusic, or -1 for none; it stops
        /// a repeated request from restarting the same song.
        /// </summary>
        private int currentTrack;
        private bool bFadeMusic;
        float musicVolume;
        float soundVolume;

        List<Cue> levelMusicCues;

        public AudioManager(String filename, ContentManager content)
        {
            // The engine has to exist first, because every SoundBank and WaveBank created later is
            // bound to it.
            this.audioEngine = new AudioEngine(filename);
            //contains names of sound banks
            this.soundBanks = new List<KeyValuePair<String, SoundBank>>();
            this.waveBanks = new List<KeyValuePair<String,WaveBank>>();

            // Each song path is built relative to the content root: one folder up, then into
            // Game1.g_ContentDir.
            this.mscMenuMusic = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\MenuMusic");
            this.mscCaves = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\TheCaves");
            this.mscForest = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\Forest");
            this.mscCastle = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\Castle");
            this.mscCrystalCaves = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\CrystalCaves");
            this.mscCreditsMusic = content.Load<Song>("..\\" + Game1.g_ContentDir + "Audio\\BGM\\CreditsMusic");

            // No track is playing yet, so the first PlayLevelMusic call for any chapter starts its
            // song.
            currentTrack = -1;
            bFadeMusic = false;

            musicCategory = audioEngine.GetCategory("Music");

            soundCategory = audioEngine.GetCategory("Sound");

            // Both volumes start at full, and the setters below clamp every change to the range 0
            // to 1.
            musicVolume = 1.0f;
            soundVolume = 1.0f;

            //create list of cs cues
            this.levelMusicCues = new List<Cue>();
             
            this.sndLoadIdle = null;
        }
        public void AddSoundBank(String safeFileName, String filename)
        {
            KeyValuePair<String, SoundBank> sound = new KeyValuePair<String, SoundBank>(safeFileName, new SoundBank(audioEngine, filename));
            this.soundBanks.Add(sound);
        }
        public void AddWaveBank(String safeFileName, String filename, bool streaming)
        {
            KeyValuePair<String, WaveBank> wave;
            
            //streaming is for optimization
            if (streaming)
            {
                // The four-argument constructor makes a streaming bank, read from the file
                // starting at offset 0, instead of loading the whole bank into memory.
                wave = new KeyValuePair<string, WaveBank>(safeFileName, new WaveBank(audioEngine, filename, 0, 16));
            }
            else
            {
                wave = new KeyValuePair<String, WaveBank>(safeFileName, new WaveBank(audioEngine, filename));
            }

            this.waveBanks.Add(wave);

        }
        public void AddLevelMusic(string cueName)
        {

        }

        public void Update()
        {
            // Each call lowers the MediaPlayer volume by 0.0125. Starting from 1.0 it takes
            // roughly 72 calls to fall under 0.1. The next call then stops playback and resets
            // currentTrack, so a later PlayLevelMusic starts the song again.
            if (bFadeMusic)
            {
                if (MediaPlayer.Volume < 0.1f)
                {
                    MediaPlayer.Stop();
                    bFadeMusic = false;
                    currentTrack = -1;
                }

                if ((MediaPlayer.Volume - 0.1f) > 0.0f)
                {
                    MediaPlayer.Volume -= 0.0125f;
                }
            }

            // This runs on every call, fading or not, because the XACT engine needs regular
            // updates to keep cues playing.
            this.audioEngine.Update();
        }

        public void Play(String bank, String cueName)
        {
            SoundBank sb = GetSoundBank(bank);

            if (sb != null)
            {    
                //load idle sound
                if (cueName == "Load_Idle")
                {
                    //if if doesn't exist, create and store it so we have a reference to it.
                    if (this.sndLoadIdle == null)
                    {
                        this.sndLoadIdle = sb.GetCue(cueName);
                    }

                    //play for the first time or handle cache and reuse of reference
                    if (this.sndLoadIdle.IsPaused)
                    {
                        this.sndLoadIdle.Resume();
                        
                    }
                    else if (!this.sndLoadIdle.IsPlaying)
                    {
                        this.sndLoadIdle.Play();
                    }                   
                }
                else
                {
                    //play without keeping a reference, so the bank releases the cue
                    sb.PlayCue(cueName);
                }
            }
        }

        /// <summary>
        /// Whatever bank and cue name are passed, this only pauses the cached Load_Idle cue. It
        /// does so only when the named bank exists and an earlier Play has created that cue.
        /// </summary>
        public void Stop(String bank, String cueName)
        {
            SoundBank sb = GetSoundBank(bank);
            if (sb != null && this.sndLoadIdle != null)
            {
                sndLoadIdle.Pause();
            }
        }

        public void SetMusicVolume(float volume)
        {
            this.musicVolume = MathHelper.Clamp(volume, 0, 1.0f);
            MediaPlayer.Volume = musicVolume;
        }

        /// <summary>
        /// The volume steps by 0.1 and is then clamped, so an increase from 0.95 gives 1.0, not
        /// 1.05; the new value goes straight to MediaPlayer.
        /// </summary>
        public void IncreaseMusicVolume()
        {
            this.musicVolume = MathHelper.Clamp(musicVolume + 0.1f, 0, 1.0f);
            MediaPlayer.Volume = musicVolume;
        }

        public void DecreaseMusicVolume()
        {
            this.musicVolume = MathHelper.Clamp(musicVolume - 0.1f, 0, 1.0f);
            MediaPlayer.Volume = musicVolume;
        }

        /// <summary>
        /// Sound volume is set on the Sound category, so it scales every cue in that category,
        /// including cues already playing.
        /// </summary>
        public void SetSoundVolume(float volume)
        {
            this.soundVolume = MathHelper.Clamp(volume, 0, 1.0f);
            this.soundCategory.SetVolume(soundVolume);
        }

        public void IncreaseSoundVolume()
        {
            this.soundVolume = MathHelper.Clamp(soundVolume + 0.1f, 0, 1.0f);
            this.soundCategory.SetVolume(this.soundVolume);
        }

        public void DecreaseSoundVolume()
        {
            this.soundVolume = MathHelper.Clamp(soundVolume - 0.1f, 0, 1.0f);
            this.soundCategory.SetVolume(this.soundVolume);
        }

        public float GetMusicVolume()
        {
            return this.musicVolume;
        }

        public float GetSoundVolume()
        {
            return this.soundVolume;
        }

        /// <summary>
        /// This only sets the flag; Update does the actual fade, one step per call.
        /// </summary>
        public void FadeLevelMusic()
        {
            bFadeMusic = true;
        }


        /// <summary>
        /// Each chapter maps to a track index, and a song starts only when its index differs from
        /// currentTrack. CHAPTER_ONE and TUTORIAL share index 0, so moving between them keeps the
        /// caves music going. Each song that starts gets the stored music volume, which also
        /// restores the volume after a fade.
        /// </summary>
        public void PlayLevelMusic(int chapter)
        {
            switch (chapter)
            {
                case (int)CHAPTERS.CHAPTER_ONE:
                    {
                        if (currentTrack != 0)
                        {
                            currentTrack = 0;
                            MediaPlayer.Play(mscCaves);
                            MediaPlayer.IsRepeating = true;
                            MediaPlayer.Volume = musicVolume;
                        }
                    }
                    break;

                case (int)CHAPTERS.TUTORIAL:
                    {
                        if (currentTrack != 0)
                        {
                            currentTrack = 0;
                            MediaPlayer.Play(mscCaves);
                            MediaPlayer.IsRepeating = true;
                            MediaPlayer.Volume = musicVolume;
                        }
                    }
                    break;
                case (int)CHAPTERS.CHAPTER_TWO:
                    {
                        if(currentTrack != 1)
                        {
                            currentTrack = 1;
                            MediaPlayer.Play(mscForest);
                            MediaPlayer.IsRepeating = true;
                            MediaPlayer.Volume = musicVolume;
                        }
                    }
                    break;
                case (int)CHAPTERS.CHAPTER_THREE:
                    {
                         if (currentTrack != 2)
                         {
                             currentTrack = 2;
                             MediaPlayer.Play(mscCastle);
                             MediaPlayer.IsRepeating = true;
                             MediaPlayer.Volume = musicVolume;
                         }
                    }
                    break;
                case (int)CHAPTERS.CHAPTER_FOUR:
                    {
                        if (currentTrack != 3)
                        {
                            currentTrack = 3;
                            MediaPlayer.Play(mscCrystalCaves);
                            MediaPlayer.IsRepeating = true;
                            MediaPlayer.Volume = musicVolume;
                        }
                    }
                    break;
                case (int)CHAPTERS.TECH_DEMO:
                     {
                         if (currentTrack != 4)
                         {
                             currentTrack = 4;
                             MediaPlayer.Play(mscMenuMusic);
                             MediaPlayer.IsRepeating = true;
                             MediaPlayer.Volume = musicVolume;
                         }
                     }
                     break;
                case (int)CHAPTERS.EPILOGUE:
                     {
                         if (currentTrack != 5)
                         {
                             currentTrack = 5;
                             MediaPlayer.Play(mscCreditsMusic);
                             // The credits song plays once, while every other track loops.
                             MediaPlayer.IsRepeating = false;
                             MediaPlayer.Volume = musicVolume;
                         }
                     }
                     break;
            }

            // This runs for every chapter value, matched or not, so any call cancels a fade in
            // progress.
            bFadeMusic = false;
        }

        public bool IsLevelMusicStopped(int chapter)
        {
            return levelMusicCues[chapter].IsStopped;
        }

        /// <summary>
        /// Each cue is disposed and replaced by a new cue with the same name from the bank called
        /// Music_Bank, which gives cues that can be played again.
        /// </summary>
        public void UpdateMusicCues()
        {
            for (int i = 0; i < levelMusicCues.Count; i++)
            {
                this.levelMusicCues[i].Dispose();
                this.levelMusicCues[i] = GetSoundBank("Music_Bank").GetCue(levelMusicCues[i].Name);
            }
        }

        /// <summary>
        /// Cues that are already stopping are skipped, so a stop is not issued to them a second
        /// time.
        /// </summary>
        public void StopMusic(AudioStopOptions stopOpt)
        {
            for (int i = 0; i < this.levelMusicCues.Count; i++)
            {
                if (!this.levelMusicCues[i].IsStopping)
                {
                    this.levelMusicCues[i].Stop(stopOpt);
                }
            }
        }

        /// <summary>
        /// Returns the first bank whose name matches exactly, or null when none does; Play and Stop
        /// then do nothing.
        /// </summary>
        private SoundBank GetSoundBank(string name)
        {
            for (int i = 0; i < this.soundBanks.Count; i++)
            {
                if (this.soundBanks[i].Key == name)
                {
                    return this.soundBanks[i].Value;
                }
            }
            return null;
        }
    }
}
