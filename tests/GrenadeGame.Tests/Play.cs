using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects;
using GrenadeGame.MENU;
using GrenadeGame.UIs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GrenadeGame.Tests
{
    /// <summary>
    /// Runs Game1 as Program does, one frame at a time, on the one thread MonoGame binds itself to,
    /// with SDL's virtual joystick standing in for the pad on player one.
    /// </summary>
    sealed class Play : IDisposable
    {
        /// <summary>
        /// Every game runs on this one long-lived thread, because MonoGame binds itself to the
        /// thread that created it. Each test posts its work here and waits for it.
        /// </summary>
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static Play()
        {
            // Background, so the endless consume loop never keeps the test process alive.
            Thread thread = new Thread(() => { foreach (Action action in _work.GetConsumingEnumerable()) action(); });
            thread.IsBackground = true;
            thread.Start();
            // SDL unloads GL when a Game ends; reloading it in the same process breaks libglvnd's dispatch on Arm: keep it loaded
            foreach (string gl in new[] { "libGLdispatch.so.0", "libEGL.so.1", "libGL.so.1" })
                NativeLibrary.TryLoad(gl, out _);
            // The P/Invokes below must reach the same SDL2 handle that MonoGame's Sdl class
            // loaded. Otherwise the virtual pad would be attached in a separate copy that the game
            // never polls. Returning IntPtr.Zero leaves other names to the default probing.
            NativeLibrary.SetDllImportResolver(typeof(Play).Assembly, (name, assembly, path) =>
                name == "SDL2" ? (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null) : IntPtr.Zero);
        }

        /// <summary>
        /// Starts the game (Game1, as Program.Main does) and runs the test against it on the game thread.
        /// </summary>
        public static void Run(Action<Play> test)
        {
            Run(() => new Game1(), test);
        }

        /// <summary>
        /// Blocks the calling test until the game thread finishes. Play is disposed before done is
        /// set, so the next Run never overlaps a live Game.
        /// </summary>
        public static void Run(Func<Game> start, Action<Play> test)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        using (Play play = new Play(start()))
                            test(play);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }
            // Rethrowing through ExceptionDispatchInfo keeps the assertion's own stack trace
            // instead of this line's.
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public readonly Game Game;
        private readonly MethodInfo _pumpEvents;
        private readonly object _platform;
        private readonly int _padIndex;
        private readonly IntPtr _pad;

        public Play(Game game)
        {
            Game = game;
            _platform = typeof(Game).GetField("Platform", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(game);
            _pumpEvents = _platform.GetType().GetMethod("SdlRunLoop", BindingFlags.Instance | BindingFlags.NonPublic);
            // 6 axes, 15 buttons and no hats. The 15 buttons match ButtonIndex's order.
            _padIndex = SDL_JoystickAttachVirtual(1, 6, 15, 0);
            _pad = SDL_JoystickOpen(_padIndex);
            // Axes 4 and 5 start at their minimum rather than 0. A centred trigger axis would read
            // as half pressed.
            for (int axis = 4; axis < 6; axis++)
                SDL_JoystickSetVirtualAxis(_pad, axis, short.MinValue);
            // The first RunOneFrame does the game's Initialize and LoadContent. The two frames
            // after it let SDL report the new pad before a test acts.
            game.RunOneFrame();
            Frames(2);
        }

        /// <summary>the game's loop: SDL's events, then one tick of exactly one fixed step, without waiting for the clock</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // SdlRunLoop pumps SDL's events, which is where the virtual pad's state reaches
                // MonoGame.
                _pumpEvents.Invoke(_platform, null);
                // With exactly one TargetElapsedTime accumulated, and _previousTicks reset to the
                // timer's current reading, Tick adds almost no real time. It then runs one Update
                // and never sleeps. Both fields must be set before Tick.
                Set(Game, "_accumulatedElapsedTime", Game.TargetElapsedTime);
                Set(Game, "_previousTicks", ((System.Diagnostics.Stopwatch)Get(Game, "_gameTimer")).Elapsed.Ticks);
                Game.Tick();
            }
        }

        private static void Set(object target, string name, object value)
        {
            typeof(Game).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        public void Seconds(double seconds)
        {
            // Assumes 60 steps a second. The product is truncated: 1.2 gives 72 frames, and 0.01
            // gives none.
            Frames((int)(seconds * 60));
        }

        public void Hold(Buttons button, bool down)
        {
            // SDL_JoystickUpdate pushes the new state so that the next pump reports it.
            SDL_JoystickSetVirtualButton(_pad, ButtonIndex(button), (byte)(down ? 1 : 0));
            SDL_JoystickUpdate();
        }

        /// <summary>
        /// One frame down and one frame up, so the game sees both edges. Back-to-back Presses
        /// therefore count as separate presses.
        /// </summary>
        public void Press(Buttons button)
        {
            Hold(button, true);
            Frames(1);
            Hold(button, false);
            Frames(1);
        }

        /// <summary>axis 0/1 left stick, 2/3 right stick; -1..1 with +1 right and up</summary>
        public void Stick(int axis, float value)
        {
            // Odd axes are vertical. SDL's grow downward, so the value is negated to make +1 mean
            // up. For example, 1 on axis 1 is sent as -32767.
            SDL_JoystickSetVirtualAxis(_pad, axis, (short)((axis % 2 == 1 ? -value : value) * short.MaxValue));
            SDL_JoystickUpdate();
        }

        private static int ButtonIndex(Buttons button)
        {
            // SDL's game-controller button order; BigButton takes the guide slot. A button not
            // listed gives -1.
            Buttons[] order = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start, Buttons.LeftStick, Buttons.RightStick,
                Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
            return Array.IndexOf(order, button);
        }

        /// <summary>whether the game asked its platform to end the run</summary>
        public bool Exiting
        {
            // The platform keeps _isExiting as a count rather than a bool.
            get { return (int)Get(_platform, "_isExiting") > 0; }
        }

        public MenuStates Menu
        {
            get { return Get<MenuStates>("_menuCollection._state"); }
        }

        /// <summary>moves a menu's cursor down to an item (from the top) and picks it</summary>
        public void Choose(int item)
        {
            // Counts from the top, so the menu's cursor must be on its first item.
            for (int i = 0; i < item; i++) Press(Buttons.DPadDown);
            Press(Buttons.A);
        }

        /// <summary>answers a dialog (its cursor starts on No) with Yes</summary>
        public void Yes()
        {
            Press(Buttons.DPadUp);
            Press(Buttons.A);
        }

        /// <summary>from the intro, Start, then Play on the main menu: the first main level</summary>
        public void StartPlaying()
        {
            Press(Buttons.Start);
            Choose(1);
            Seconds(1.2);
        }

        /// <summary>from the intro, Start, then Tutorial, through its slides (A on the question) to the first tutorial level</summary>
        public void StartTutorial()
        {
            Press(Buttons.Start);
            Choose(0);
            Seconds(1.2);
            // One A for each slide of the tutorial, including the one that asks a question.
            for (int i = 0; i < 9; i++) Press(Buttons.A);
        }

        public GameObjectsCollection Level
        {
            get { return Get<GameObjectsCollection>("GOCollection"); }
        }

        /// <summary>loads a level made of MapImporter's lines into the running game, as LevelCollection's maps are</summary>
        public void Load(string customer, string tiles = "", string tnt = "", string flame = "", string spike = "", string invincibility = "", string medkit = "",
            string juice = "", string feather = "", string teddy = "", string scoreItem = "", string chainsaw = "", string tractor = "", string manager = "", int timer = 120)
        {
            // MapImporter reads one kind per line: size, tiles, customer, then each item kind, and
            // the timer last. Empty arguments still take up their line, which keeps the order.
            Level.LoadMap(Import(string.Join("\n", "1200,800", tiles, customer, tnt, flame, spike, invincibility, medkit, juice, feather, teddy, scoreItem, chainsaw, tractor, manager, timer.ToString())));
        }

        public static MapImporter.mapStruct Import(string map)
        {
            // MapImporter only reads from a path, so the text goes through a temporary file.
            string file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, map);
            return new MapImporter.MapImporter().Import(file, null);
        }

        /// <summary>moves the grenade hand with the left stick until it points at a place in the level</summary>
        public void Aim(Vector2 world)
        {
            UI ui = Get<UI>("_UI");
            // Capped at 300 frames. Each frame nudges one axis for a single frame, closing X to
            // within half a pixel first and then Y.
            for (int i = 0; i < 300; i++)
            {
                // The target is taken into screen space by the camera, the same space as the
                // hand's UI position.
                Vector2 miss = Vector2.Transform(world, Get<Camera2D>("camera").CameraMatrix) - ui.GetPosition();
                int axis = Math.Abs(miss.X) >= 0.5f ? 0 : 1;
                // Screen y grows downward while Stick's +1 means up, hence the negation.
                float distance = axis == 0 ? miss.X : -miss.Y;
                if (Math.Abs(distance) < 0.5f) break;
                // Within 10 pixels of the target, axis 4 goes to its far end. Elsewhere it stays
                // released.
                SDL_JoystickSetVirtualAxis(_pad, 4, Math.Abs(distance) < 10 ? short.MaxValue : short.MinValue);
                Stick(axis, Math.Sign(distance));
                Frames(1);
                Stick(axis, 0);
            }
            // Releases every input used above, so nothing stays held into the test's later frames.
            SDL_JoystickSetVirtualAxis(_pad, 4, short.MinValue);
            Stick(0, 0);
            Frames(1);
        }

        /// <summary>reads a private field along a dotted path, e.g. "_menuCollection._state"</summary>
        public T Get<T>(string path)
        {
            return (T)Get(Game, path);
        }

        public static object Get(object target, string path)
        {
            foreach (string name in path.Split('.'))
            {
                Type type = target.GetType();
                FieldInfo field = null;
                // GetField never returns a base class's private fields, so each base type is
                // searched in turn.
                while (field == null && type != null)
                {
                    field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    type = type.BaseType;
                }
                target = field.GetValue(target);
            }
            return target;
        }

        public void Dispose()
        {
            // The pad is closed before its device is detached.
            SDL_JoystickClose(_pad);
            SDL_JoystickDetachVirtual(_padIndex);
            // Game1 never disposes its XACT objects: their finalizers must not run into the next Game's audio
            foreach (string audio in new[] { "soundBank", "waveBank", "audioEngine" })
                if (Game is Game1) ((IDisposable)Get(Game, audio)).Dispose();
            Game.Dispose();
            // Runs any finalizers still pending now, while this Game's audio is torn down, rather
            // than during the next Game.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // a disposed Game shuts OpenAL down for good; let the next Game of the run start it again
            FieldInfo soundState = typeof(SoundEffect).GetField("_systemState", BindingFlags.Static | BindingFlags.NonPublic);
            // Puts the field back to its enum's 0 value.
            soundState.SetValue(null, Enum.ToObject(soundState.FieldType, 0));
        }

        [DllImport("SDL2")] private static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport("SDL2")] private static extern int SDL_JoystickDetachVirtual(int deviceIndex);
        [DllImport("SDL2")] private static extern IntPtr SDL_JoystickOpen(int deviceIndex);
        [DllImport("SDL2")] private static extern void SDL_JoystickClose(IntPtr joystick);
        [DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport("SDL2")] private static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport("SDL2")] private static extern void SDL_JoystickUpdate();
    }
}
