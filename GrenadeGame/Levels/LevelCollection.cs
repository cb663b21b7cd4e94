/*
 * Builds every tutorial and main level once, at construction, and gives each level in turn as a
 * map. Tutorials run in list order and main levels in random order without repeats. The first two
 * tutorials get scripted events, and their cue and animation events are raised again as this
 * collection's own events. IsTutorial chooses the list and restarts the sequence, LoadLevel moves
 * through it and sets IsComplete when every level has been used, and Update drives only the
 * current level.
 */
using System;
using System.Collections.Generic;
using MapImporter;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.FloatingText;
using GrenadeGame.Camera;

namespace GrenadeGame.Levels
{
    class LevelCollection
    {
        ContentManager _Content;
        /// <summary>
        /// Keeps track of list of loaded tutorial levels
        /// </summary>
        List<Level> _tutorialLevels = new List<Level>();
        List<Level> _mainLevels = new List<Level>();
        InputHelper _input;
        bool _isTutorial, _isComplete;
        bool _shuffle = true;
        /// <summary>
        /// Holds the indices of the current list that have not been played yet; when it is empty,
        /// the run is complete.
        /// </summary>
        List<int> _shuffleList = new List<int>();
        int _curLevelID;

        Level _curLevel;

        public event PlayCueDelegate OnPlayCue;
        public event PlayAnimDelegate OnPlayAnim;

        public delegate void PlayCueDelegate(LevelCollection sender, string name, bool isTalking);
        public delegate void PlayAnimDelegate(LevelCollection sender, string name);

        /// <summary>
        /// Contains a colleciton of levels
        /// </summary>
        /// <param name="Content">Content Manager</param>
        public LevelCollection(ContentManager Content, InputHelper input)
        {
            _Content = Content;
            _input = input;
            PopulateLevels();
        }

        /// <summary>
        /// This is where all the levels will be loaded
        /// </summary>
        private void PopulateLevels()
        {
            #region Tutorial
            /* TUTORIAL 1 */
            Level tut1 = new Level(_Content, @"Tutorial\Tut1", "Tutorial 1");
            
            // Each tutorial event is given a cue, and some get an animation name and one or more
            // input commands, in the order they are added to the level.
            ScriptedEvent tut1e1 = new ScriptedEvent(_input, 3000);
            tut1e1.setCue("1-P-HiGuys", true, null,false);
            tut1e1.SetTimeOut(1000);
            tut1.AddEvent(tut1e1);

            ScriptedEvent tut1e2 = new ScriptedEvent(_input, 12000);
            tut1e2.setCue("2-P-TeachNavigate", true, null, false);
            tut1e2.SetTimeOut(1000);
            tut1.AddEvent(tut1e2);

            ScriptedEvent tut1e3 = new ScriptedEvent(_input, 16000);
            tut1e3.setCue("3-P-HandCursorLeftStick", true, "99-P-VeryGood",true);
            tut1e3.Animation = "a1";
            tut1e3.AddInputCommand(new bool[] { true, false });
            tut1.AddEvent(tut1e3);

            ScriptedEvent tut1e4 = new ScriptedEvent(_input, 17000);
            tut1e4.setCue("4-P-ZoomInOut", true, "99-P-VeryGood",true);
            tut1e4.Animation = "a2";
            tut1e4.AddInputCommand(Buttons.DPadUp);
            tut1e4.AddInputCommand(Buttons.DPadDown);
            tut1.AddEvent(tut1e4);

            ScriptedEvent tut1e5 = new ScriptedEvent(_input, 18000);
            tut1e5.setCue("5-P-ScrollRightStick", true, "99-P-VeryGood",true);
            tut1e5.Animation = "a3";
            tut1e5.AddInputCommand(new bool[] { false, true });
            tut1.AddEvent(tut1e5);
            
            ScriptedEvent tut1e6 = new ScriptedEvent(_input, 19000);
            tut1e6.setCue("6-P-LookAtCustomer", true, null,false);
            tut1e6.SetTimeOut(5000);
            tut1.AddEvent(tut1e6);

            ScriptedEvent tut1e7 = new ScriptedEvent(_input, 20000);
            tut1e7.setCue("8-P-LookAtiGoon", true, null,false);
            tut1e7.SetTimeOut(5000);
            tut1.AddEvent(tut1e7);

            ScriptedEvent tut1e8 = new ScriptedEvent(_input, 21000);
            tut1e8.setCue("7-P-PlantNadeUnderCustomer", true, "99-P-VeryGood",true);
            tut1e8.Animation = "a4";
            tut1e8.AddInputCommand(Buttons.A);
            tut1e8.AddInputCommand(MouseButtons.LeftButton);
            tut1.AddEvent(tut1e8);

            // Only tutorials 1 and 2 are subscribed, because only they have scripted events.
            tut1.OnPlayAnim += new Level.PlayAnimDelegate(l_OnPlayAnim);
            tut1.OnPlayCue += new Level.PlayCueDelegate(l_OnPlayCue);

            _tutorialLevels.Add(tut1);

            /* TUTORIAL 2 */
            Level tut2 = new Level(_Content, @"Tutorial\Tut2", "Tutorial 2");

            ScriptedEvent tut2e1 = new ScriptedEvent(_input, 1000);
            tut2e1.setCue("13-P-Leveltwo", true, null, false);
            tut2e1.SetTimeOut(1000);
            tut2.AddEvent(tut2e1);

            ScriptedEvent tut2e2 = new ScriptedEvent(_input, 30000);
            tut2e2.setCue("14-P-AlrightLater", true, null, false);
            tut2e2.SetTimeOut(1000);
            tut2.AddEvent(tut2e2);

            tut2.OnPlayAnim += new Level.PlayAnimDelegate(l_OnPlayAnim);
            tut2.OnPlayCue += new Level.PlayCueDelegate(l_OnPlayCue);

            _tutorialLevels.Add(tut2);

            Level tut3 = new Level(_Content, @"Tutorial\Tut3-Pachinko", "Tutorial 3: Pachinko");
            _tutorialLevels.Add(tut3);

            Level tut4 = new Level(_Content, @"Tutorial\Tut4-Stuntman", "Tutorial 4: Stuntman");
            _tutorialLevels.Add(tut4);

            Level tut5 = new Level(_Content, @"Tutorial\Tut5-Chopping Mall", "Tutorial 5: Chopping Mall");
            _tutorialLevels.Add(tut5);

            Level tut6 = new Level(_Content, @"Tutorial\Tut6-No Elevator", "Tutorial 6: No Elevator");
            _tutorialLevels.Add(tut6); 
            #endregion

            #region Main Game levels

            Level l1 = new Level(_Content, @"Main\Crazy Funster", "Crazy Funster");
            _mainLevels.Add(l1);

            Level l2 = new Level(_Content, @"Main\Hurt Angle", "Hurt Angle");
            _mainLevels.Add(l2);

            Level l3 = new Level(_Content, @"Main\Fire in the Hole", "Fire in the Hole");
            _mainLevels.Add(l3);
            
            Level l4 = new Level(_Content, @"Main\Inferno", "Inferno");
            _mainLevels.Add(l4);

            Level l5 = new Level(_Content, @"Main\Jump and Blast", "Jump and Blast");
            _mainLevels.Add(l5);

            Level l6 = new Level(_Content, @"Main\Manager's Meeting", "Manager's Meeting");
            _mainLevels.Add(l6);

            Level l7 = new Level(_Content, @"Main\Ninja Blaiden", "Ninja Blaiden");
            _mainLevels.Add(l7);

            Level l8 = new Level(_Content, @"Main\No Plumber", "No Plumber");
            _mainLevels.Add(l8);

            Level l9 = new Level(_Content, @"Main\One Manager on Duty", "One Manager on Duty");
            _mainLevels.Add(l9);

            Level l10 = new Level(_Content, @"Main\Pain Circus", "Pain Circus");
            _mainLevels.Add(l10);

            Level l11 = new Level(_Content, @"Main\Playing With Fire", "Playing With Fire");
            _mainLevels.Add(l11);

            Level l12 = new Level(_Content, @"Main\Ricochet", "Ricochet");
            _mainLevels.Add(l12);

            Level l13 = new Level(_Content, @"Main\Shaft", "Shaft");
            _mainLevels.Add(l13);

            Level l14 = new Level(_Content, @"Main\ShoppingRush", "ShoppingRush");
            _mainLevels.Add(l14);

            Level l15 = new Level(_Content, @"Main\SidMart1", "SidMart1");
            _mainLevels.Add(l15);

            Level l16 = new Level(_Content, @"Main\SidMart2", "SidMart2");
            _mainLevels.Add(l16);

            Level l17 = new Level(_Content, @"Main\Snack Bauer", "Snack Bauer");
            _mainLevels.Add(l17);
            
            Level l18 = new Level(_Content, @"Main\Space Walk", "Space Walk");
            _mainLevels.Add(l18);

            Level l19 = new Level(_Content, @"Main\StuntCircus", "Stunt Circus");
            _mainLevels.Add(l19);

            Level l20 = new Level(_Content, @"Main\Victory or Revenge", "Victory or Revenge");
            _mainLevels.Add(l20);

            #endregion
        }
         
        void l_OnPlayCue(Level sender, string name, bool isTalking)
        {
            // The level is swapped for the collection as sender, so listeners see only the
            // collection.
            OnPlayCue(this, name, isTalking);
        }

        void l_OnPlayAnim(Level sender, string name)
        {
            OnPlayAnim(this, name);
        }

        /// <summary>
        /// Passing false reloads the current level without advancing; passing true moves on to the
        /// next one.
        /// </summary>
        public mapStruct LoadLevel(bool Next)
        {
            List<Level> _curLevels;

            if (_isTutorial)
                _curLevels = _tutorialLevels;
            else
                _curLevels = _mainLevels;

            if (Next) _curLevelID++;

            // ID 0 only occurs after IsTutorial resets it, so the list of unplayed indices is
            // rebuilt once per run, for example 0 to 19 for the main levels.
            if (_curLevelID == 0)
            {
                _shuffleList.Clear();
                for (int i = 0; i < _curLevels.Count; i++)
                    _shuffleList.Add(i);
            }

            if (_shuffle && !_isTutorial)
            {
                Random rand = new Random();

                // In main mode, Next takes a random unplayed index and removes it, so the ID no
                // longer follows the increment above.
                if (Next)
                {
                    int r = rand.Next(0, _shuffleList.Count);
                    _curLevelID = _shuffleList[r];
                    _shuffleList.RemoveAt(r);
                }
            }

            _curLevel = _curLevels[_curLevelID];

            // For tutorials this removes the index reached by incrementing; in shuffled mode it
            // has already been removed, so the call does nothing.
            _shuffleList.Remove(_curLevelID);

            // With 6 tutorials, loading index 5 empties the list; with 20 main levels, the first
            // load plus 19 Next calls do the same.
            if (_shuffleList.Count == 0) _isComplete = true;

            return _curLevel.getMap();
        }

        public void Update(GameTime time)
        {
            if(_curLevel != null)
                _curLevel.Update(time);
        }

        public bool IsTutorial
        {
            get { return _isTutorial; }
            // Clearing _curLevel stops Update from forwarding until LoadLevel is called, and
            // setting the ID to 0 makes that call rebuild the list.
            set { _isTutorial = value; _curLevel = null; _curLevelID = 0; _isComplete = false; }
        }

        public bool IsComplete
        {
            get { return _isComplete; }
            set { _isComplete = value; }
        }
    }
}
