using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using BattleSub;
using LorbeRio;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BattleSub.Tests
{
    /// <summary>
    /// Runs the real game frame by frame under a display, with SDL's virtual joystick as the
    /// controller. MonoGame ties every Game to the first thread that made one, so all games run
    /// on one thread of their own.
    /// </summary>
    public sealed class Play : IDisposable
    {
        public const int A = 0, B = 1, X = 2, Y = 3, Back = 4, Start = 6, DPadUp = 11, DPadDown = 12, DPadLeft = 13, DPadRight = 14;

        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int device_index);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int device_index);
        [DllImport(Sdl)] static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);

        static readonly BlockingCollection<Action> _Work = new BlockingCollection<Action>();

        // The game's own run loop reads SDL's events (the controller among them) before each
        // frame and runs what worker threads queued for the UI thread (content loads) after it.
        // RunOneFrame does neither, so each step does all three.
        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
        static readonly MethodInfo _RunQueued = typeof(Microsoft.Xna.Framework.Game).Assembly
            .GetType("Microsoft.Xna.Framework.Threading").GetMethod("Run", Hidden);
        private object _Platform;
        private MethodInfo _ReadEvents;

        /// <summary>
        /// The profile is kept in a folder of the test run's own, never in the user's.
        /// </summary>
        [ModuleInitializer]
        internal static void UseOwnDataFolder()
        {
            string Folder = Path.Combine(Path.GetTempPath(), "battlesub-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(Folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
            var GameThread = new Thread(() => { foreach (Action a in _Work.GetConsumingEnumerable()) a(); });
            GameThread.IsBackground = true;
            GameThread.Start();
        }

        /// <summary>
        /// Makes a new game on the game thread and runs the body there with it.
        /// </summary>
        public static void Run(Action<Play> Body)
        {
            Exception Error = null;
            using (var Done = new ManualResetEventSlim())
            {
                _Work.Add(() =>
                {
                    try
                    {
                        using (var p = new Play())
                            Body(p);
                    }
                    catch (Exception e) { Error = e; }
                    finally { Done.Set(); }
                });
                Done.Wait();
            }
            if (Error != null)
                ExceptionDispatchInfo.Capture(Error).Throw();
        }

        public Main Game;
        private int _Index;
        private IntPtr _Pad;

        private Play()
        {
            Game = new Main();
            _Platform = typeof(Microsoft.Xna.Framework.Game).GetField("Platform", Hidden).GetValue(Game);
            _ReadEvents = _Platform.GetType().GetMethod("SdlRunLoop", Hidden);
            _Index = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            _Pad = SDL_JoystickOpen(_Index);
        }

        public Main.GameView View { get { return Game._GameView; } }
        public Sections.GameRunning Running { get { return Game._CurrentGame; } }

        private void Step()
        {
            _ReadEvents.Invoke(_Platform, null);
            Game.RunOneFrame();
            _RunQueued.Invoke(null, null);
        }

        public void Frames(int Count)
        {
            for (int i = 0; i < Count; i++)
                Step();
        }

        /// <summary>
        /// Runs frames until the condition holds; fails after MaxFrames.
        /// </summary>
        public void Until(Func<bool> Condition, int MaxFrames = 900)
        {
            for (int i = 0; i < MaxFrames && !Condition(); i++)
                Step();
            if (!Condition())
                Assert.Fail("not reached in " + MaxFrames + " frames; view " + View
                    + (Running == null ? "" : "; stage " + Running._Quests.PrimaryStage));
        }

        public void Set(int Button, bool Down)
        {
            SDL_JoystickSetVirtualButton(_Pad, Button, (byte)(Down ? 1 : 0));
        }

        /// <summary>
        /// -32768 to 32767 on axis 0 (left stick X) or 1 (left stick Y, down positive).
        /// </summary>
        public void Axis(int Which, short Value)
        {
            SDL_JoystickSetVirtualAxis(_Pad, Which, Value);
        }

        /// <summary>
        /// Holds a button until the condition holds, then releases it for a few frames.
        /// </summary>
        public void Press(int Button, Func<bool> Condition)
        {
            Set(Button, true);
            Until(Condition);
            Set(Button, false);
            Frames(3);
        }

        public void ToMenu()
        {
            Until(() => View == Main.GameView.Menu);
        }

        /// <summary>
        /// From the main menu into play at a difficulty: A easy, B normal, X hard.
        /// </summary>
        public void NewGame(int DifficultyButton)
        {
            ToMenu();
            Press(Start, () => View == Main.GameView.SelectDifficulty);
            // On the very first run the difficulty screen opens on its help pages.
            Press(A, () => Game._SelectDifficulty.TabBack);
            Press(DifficultyButton, () => View == Main.GameView.GameLoading);
            Until(() => View == Main.GameView.RunGame);
        }

        public SpriteEntity Live(int EntityType, int TagInfo)
        {
            return Running._SeaEnemies.Fish.FirstOrDefault(f => f.Animation.IsVisible && !f.IsRemoving && f.EntityType == EntityType && f.TagInfo == TagInfo);
        }

        /// <summary>
        /// Waits for a live entity of that kind, then moves it onto the sub.
        /// </summary>
        public SpriteEntity Touch(int EntityType, int TagInfo)
        {
            Until(() => Live(EntityType, TagInfo) != null);
            HideNearbyFish();
            SpriteEntity s = Live(EntityType, TagInfo);
            s.RelativeX = (int)Running._X;
            s.RelativeY = (int)Running._Y;
            Frames(3);
            return s;
        }

        /// <summary>
        /// Puts a hostile still, level with the sub's top torpedo and ahead of the sub.
        /// </summary>
        public void InFront(SpriteEntity Fish, int Distance)
        {
            Fish.SpeedX = 0;
            Fish.SpeedY = 0;
            if (Running._Sub.Animation.CurrentEffect == SpriteEffects.None)
                Fish.RelativeX = (int)Running._X + Distance;
            else
                Fish.RelativeX = (int)Running._X - Distance;
            Fish.RelativeY = (int)Running._Y - 30;
        }

        /// <summary>
        /// Brings a hostile down to its last hit and torpedoes it, keeping it ahead of the sub
        /// whatever else moves it.
        /// </summary>
        public void Kill(SpriteEntity Fish)
        {
            Fish.Health = 1;
            Press(A, () =>
            {
                InFront(Fish, 100 + Fish.Animation.CurrentTexture.Width);
                return Fish.IsRemoving;
            });
        }

        /// <summary>
        /// Hides the hostiles near the sub, so that none bumps into it while a test measures.
        /// </summary>
        public void HideNearbyFish()
        {
            foreach (SpriteEntity f in Running._SeaEnemies.Fish)
                if (f.EntityType == 1 && Math.Abs(f.RelativeX - Running._X) < 1200 && Math.Abs(f.RelativeY - Running._Y) < 600)
                    f.Animation.IsVisible = false;
        }

        public void Surface()
        {
            Running._Y = 2390;
            Until(() => Running._Sub.Animation.WhichAnimation == AnimationSequence.WhichAnimationToShow.Three);
        }

        public void ToBase()
        {
            HideNearbyFish();
            Running._X = 150;
            Running._Y = 2300;
            HideNearbyFish();
            Frames(3);
        }

        public static void DeleteProfile()
        {
            using (IsolatedStorageFile Store = IsolatedStorageFile.GetUserStoreForDomain())
            {
                if (Store.FileExists("GlobalState.txt"))
                    Store.DeleteFile("GlobalState.txt");
            }
        }

        public void Dispose()
        {
            SDL_JoystickClose(_Pad);
            SDL_JoystickDetachVirtual(_Index);
            Game.Dispose();
        }
    }
}
