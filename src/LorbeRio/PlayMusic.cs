/*
 * Holds two helpers. GlobalState is the saved player profile; its constructor makes a fresh AppID
 * that Load replaces with the saved one, and Save and Load must agree on the line order. PlayMusic
 * wraps one SoundEffect and a single instance of it: it loads on construction, then offers play,
 * stop and status checks, and an Update that restarts the sound whenever it is not playing.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace LorbeRio
{
    /// <summary>
    /// Player profile and run statistics. Save and Load keep them in one file in the user's
    /// isolated storage, one value per line.
    /// </summary>
    public class GlobalState
    {
        // Where "this" information is released between every play

        private string _PlayerName = "Noname"; // default to No Name
        private int _TimesPlayed = 0;
        private int _Highscore = 0;
        private int _HighestStage = 0;
        /// <summary>
        /// Replaced by a new GUID in the constructor and by the saved value in Load.
        /// </summary>
        private string _AppID = "";
        /// <summary>
        /// The spare slots are written and read back unchanged; nothing else here uses them.
        /// </summary>
        private string _SpareSlot1 = "-Spare-";
        private string _SpareSlot2 = "-Spare-";
        private string _SpareSlot3 = "-Spare-";
        private string _SpareSlot4 = "-Spare-";
        private string _SpareSlot5 = "-Spare-";
        private bool _IsHighScorePosted = false;
        private int _Gold = 0;
        private bool _FirstTime = true;

        public GlobalState()
        {
            _AppID = System.Guid.NewGuid().ToString();
        }

        public string AppID
        {
            get { return _AppID; }
            set { _AppID = value; }
        }

        public int Gold
        {
            get { return _Gold; }
            set { _Gold = value; }
        }

        public bool FirstTime
        {
            get { return _FirstTime; }
            set { _FirstTime = value; }
        }

        public void IncrementTimesPlayed()
        {
            _TimesPlayed++;
        }

        /// <summary>
        /// Only a strictly higher score replaces the record. A new record also clears the posted
        /// flag, so it counts as not yet posted.
        /// </summary>
        public void UpdateHighscore(int Score, int Stage)
        {
            if (Score > _Highscore)
            {
                _Highscore = Score;
                _HighestStage = Stage;
                _IsHighScorePosted = false;
            }
        }


        public bool HighScorePosted
        {
            get { return _IsHighScorePosted; }
            set { _IsHighScorePosted = value; }
        }
        public string PlayerName
        {
            get { return _PlayerName; }
            set { _PlayerName = value; }
        }

        public int TimesPlayed
        {
            get { return _TimesPlayed; }
            set { _TimesPlayed = value; }
        }

        public int HighScore
        {
            get { return _Highscore; }
            set { _Highscore = value; }
        }

        public int HighestStage
        {
            get { return _HighestStage; }
            set { _HighestStage = value; }
        }

        private const string _FileName = "GlobalState.txt";

        /// <summary>
        /// Line order must match the indexes in Load: 0 name, 1 times played, 2 high score, 3
        /// stage, 4 AppID, 5 to 9 spares, 10 posted flag, 11 gold, 12 first time. The bools are
        /// written as "True" or "False", which bool.Parse reads back.
        /// </summary>
        public void Save()
        {
            using (IsolatedStorageFile Store = IsolatedStorageFile.GetUserStoreForDomain())
            using (StreamWriter Writer = new StreamWriter(Store.CreateFile(_FileName)))
            {
                Writer.WriteLine(_PlayerName);
                Writer.WriteLine(_TimesPlayed.ToString(CultureInfo.InvariantCulture));
                Writer.WriteLine(_Highscore.ToString(CultureInfo.InvariantCulture));
                Writer.WriteLine(_HighestStage.ToString(CultureInfo.InvariantCulture));
                Writer.WriteLine(_AppID);
                Writer.WriteLine(_SpareSlot1);
                Writer.WriteLine(_SpareSlot2);
                Writer.WriteLine(_SpareSlot3);
                Writer.WriteLine(_SpareSlot4);
                Writer.WriteLine(_SpareSlot5);
                Writer.WriteLine(_IsHighScorePosted);
                Writer.WriteLine(_Gold.ToString(CultureInfo.InvariantCulture));
                Writer.WriteLine(_FirstTime);
            }
        }

        /// <summary>
        /// With no file yet, or one that cannot be read whole, every value keeps its default.
        /// </summary>
        public void Load()
        {
            string[] Lines;
            try
            {
                using (IsolatedStorageFile Store = IsolatedStorageFile.GetUserStoreForDomain())
                {
                    if (!Store.FileExists(_FileName))
                        return;
                    using (StreamReader Reader = new StreamReader(Store.OpenFile(_FileName, FileMode.Open)))
                    {
                        // A missing line reads as null and fails its parse below.
                        Lines = new string[13];
                        for (int i = 0; i < Lines.Length; i++)
                            Lines[i] = Reader.ReadLine();
                    }
                }
                // Every parse happens before any field is assigned, so one bad line leaves the
                // whole state unchanged.
                int TimesPlayed = int.Parse(Lines[1], CultureInfo.InvariantCulture);
                int Highscore = int.Parse(Lines[2], CultureInfo.InvariantCulture);
                int HighestStage = int.Parse(Lines[3], CultureInfo.InvariantCulture);
                bool IsHighScorePosted = bool.Parse(Lines[10]);
                int Gold = int.Parse(Lines[11], CultureInfo.InvariantCulture);
                bool FirstTime = bool.Parse(Lines[12]);

                _PlayerName = Lines[0];
                _TimesPlayed = TimesPlayed;
                _Highscore = Highscore;
                _HighestStage = HighestStage;
                _AppID = Lines[4];
                _SpareSlot1 = Lines[5];
                _SpareSlot2 = Lines[6];
                _SpareSlot3 = Lines[7];
                _SpareSlot4 = Lines[8];
                _SpareSlot5 = Lines[9];
                _IsHighScorePosted = IsHighScorePosted;
                _Gold = Gold;
                _FirstTime = FirstTime;
            }
            catch { }
        }
    }

    class PlayMusic
    {
        private SoundEffect _Music;
        private SoundEffectInstance _MusicControl;
        private Game _TheGame;
        private string _MusicFile;
        /// <summary>
        /// Seconds the sound has played since Update last restarted it.
        /// </summary>
        private double _MusicDuration = 0;
        private bool _IsLoading = true;
        private bool _IsRepeating = false;
        private double _TimePast = 0;

        public PlayMusic(Game G, string MusicFile)
        {
            _MusicFile = MusicFile;
            _TheGame = G;
            _IsLoading = true;
            // Loading runs on the calling thread, so IsLoading is false again before the
            // constructor returns.
            Load();
            _IsRepeating = false;
        }

        public void ChangeVolume(float vol)
        {
            if (_MusicControl != null) _MusicControl.Volume = vol;
        }

        /// <summary>
        /// Starts only from Stopped, so a paused sound stays paused.
        /// </summary>
        public void Play()
        {
            if (_MusicControl != null)
            {
                if (_MusicControl.State == SoundState.Stopped) _MusicControl.Play();
            }
        }

        /// <summary>
        /// A paused sound counts as playing.
        /// </summary>
        public bool IsPlaying()
        {
            if (_MusicControl != null)
            {
                if (_MusicControl.State == SoundState.Stopped) return false;
                else return true;
            }
            else
            {
                return false;
            }
        }

        public void Stop()
        {
            if (_MusicControl != null) _MusicControl.Stop();
        }

        private void Load()
        {
            // The content manager caches by asset name, so objects built for the same file share
            // one SoundEffect, but each gets its own instance.
            _Music = _TheGame.Content.Load<SoundEffect>(_MusicFile);
            _MusicControl = _Music.CreateInstance();
            _IsLoading = false;
        }

        public bool IsRepeating
        {
            get { return _IsRepeating; }
            set { _IsRepeating = value; }
        }

        public bool IsLoading
        {
            get { return _IsLoading; }
            set { _IsLoading = value; }
        }

        public double MusicDuration
        {
            get { return _MusicDuration; }
            set { _MusicDuration = value; }
        }

        /// <summary>
        /// Restarts the sound whatever IsRepeating says, whenever it is not in the Playing state,
        /// paused included, and resets MusicDuration when it does. _TimePast only accumulates.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            _TimePast += gameTime.ElapsedGameTime.TotalSeconds;
            if (!_IsLoading)
            {
                // Restart the sound once it is no longer playing
                if (_MusicControl.State != SoundState.Playing)
                {
                    _MusicControl.Play();
                    _MusicDuration = 0;
                }
                else
                {
                    _MusicDuration += gameTime.ElapsedGameTime.TotalSeconds;
                }
            }
        }
    }
}
