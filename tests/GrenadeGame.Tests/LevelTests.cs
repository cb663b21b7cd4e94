/*
 * Plays the first main level and small maps loaded with Play.Load, checking throws, camera zoom
 * and panning, pickups, hazards, enemy patrols and the order of updates within a frame. Every
 * check reads the game's private fields by dotted reflection path, and Count, First and Lifetimes
 * do the same on the level's GameObjectsCollection. Each Load replaces the level's objects, but
 * the tests keep one Customer reference across loads, so their assertions rely on LoadMap reusing
 * that customer. Map strings follow the importer's line order, with the customer given as
 * X:Y:hp:grenades.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GrenadeGame.Camera;
using GrenadeGame.GameObjects;
using GrenadeGame.GameObjects.Customer;
using GrenadeGame.MENU;
using GrenadeGame.UIs;
using Xunit;

namespace GrenadeGame.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Works only for a path that ends at a collection field; a misspelt name finds no field
        /// and the read fails.
        /// </summary>
        private static int Count(Play play, string list)
        {
            return ((ICollection)Play.Get(play.Level, list)).Count;
        }

        /// <summary>
        /// An empty list has no element at index 0, so this fails unless something of that kind is
        /// already in the level.
        /// </summary>
        private static GameObject First(Play play, string list)
        {
            return (GameObject)((IList)Play.Get(play.Level, list))[0];
        }

        /// <summary>runs frames and gives, for each list, how many frames each of its members stayed in it, in the order they left</summary>
        private static Dictionary<string, List<int>> Lifetimes(Play play, int frames, params string[] lists)
        {
            // Before each frame runs, every member gets the frame it was first seen (TryAdd keeps
            // the earliest), and each member no longer in its list is recorded as the current
            // frame minus that frame. Example: first seen at frame 3 and missing when frame 8 is
            // checked gives 5. Members still present when the frames run out are never recorded,
            // and members already there at the start count from frame 0.
            Dictionary<string, List<int>> lifetimes = lists.ToDictionary(list => list, list => new List<int>());
            Dictionary<string, Dictionary<object, int>> joined = lists.ToDictionary(list => list, list => new Dictionary<object, int>());
            for (int frame = 0; frame < frames; frame++)
            {
                foreach (string list in lists)
                {
                    IList members = (IList)Play.Get(play.Level, list);
                    foreach (object member in members)
                        joined[list].TryAdd(member, frame);
                    // The departed keys are copied with ToList because removing them from the
                    // dictionary while enumerating its Keys would throw.
                    foreach (object member in joined[list].Keys.Where(member => !members.Contains(member)).ToList())
                    {
                        lifetimes[list].Add(frame - joined[list][member]);
                        joined[list].Remove(member);
                    }
                }
                // State is sampled before the frame runs, so frame 0 reads the level exactly as
                // the caller left it.
                play.Frames(1);
            }
            return lifetimes;
        }

        [Fact]
        public void AGrenadeDroppedWithThePadBlastsTheCustomerAndTheCameraFollows()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                Assert.Equal(GameStates.InGame, play.Get<GameStates>("_gameState"));
                GameObject customer = play.Get<GameObject>("GOCollection._customer");
                // After a second the customer must be resting at (200, 510), so any later movement
                // can only come from the blast.
                play.Seconds(1);
                Assert.Equal(200, customer.Position.X);
                Assert.Equal(510, customer.Position.Y, 0.01);
                Assert.False(customer.getBody().Moves);

                int grenades = play.Get<PlayerSettings>("playerSettings").GrenadeCount;
                // The grenade lands below and to the left of the customer, so the blast must push
                // it right, as the velocity check below requires.
                play.Aim(customer.Position + new Vector2(-30, 20));
                play.Press(Buttons.A);
                Assert.Equal(grenades - 1, play.Get<PlayerSettings>("playerSettings").GrenadeCount);
                // Each Press takes two frames, so these three zoom presses add six frames before
                // the half second.
                for (int i = 0; i < 3; i++) play.Press(Buttons.DPadUp);
                play.Seconds(0.5);

                Assert.True(customer.getBody().Moves);
                Assert.True(customer.getBody().LinearVelocity.X > 0);
                Assert.InRange(customer.getHP(), 1, 99);
                play.Seconds(0.2);
                // The camera may trail the customer by up to 15 units on X but may never be ahead
                // of it.
                Assert.InRange(play.Get<Camera2D>("camera").Position.X, customer.Position.X - 15, customer.Position.X);
            });
        }

        [Fact]
        public void TheRightStickPansTheDPadZoomsAndTheGrenadeLandsUnderTheCursor()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                play.Seconds(1.2);
                Camera2D camera = play.Get<Camera2D>("camera");
                for (int i = 0; i < 2; i++) play.Press(Buttons.DPadUp);
                Assert.Equal(1.6f, camera.Zoom, 0.001);
                Vector2 before = camera.Position;
                // Full right deflection held for 20 frames must pan more than 100 units, which is
                // at least 5 units per frame on average.
                play.Stick(2, 1);
                play.Frames(20);
                play.Stick(2, 0);
                Assert.True(camera.Position.X > before.X + 100);
                for (int i = 0; i < 8; i++) play.Press(Buttons.DPadDown);
                Assert.Equal(0.5f, camera.Zoom, 0.001);
                // The throw is tested at the zoom one press above 0.5.
                play.Press(Buttons.DPadUp);

                Vector2 cursor = play.Get<UI>("_UI").GetPosition();
                play.Press(Buttons.A);
                Vector2 grenade = First(play, "_grenadeCollection._grenades").getBoundingBox().Center.ToVector2();
                Vector2 screenCentre = play.Get<Vector2>("screenSize") / 2;
                // The grenade must appear exactly at the cursor's world point: the camera position
                // plus the cursor's offset from the screen centre, divided by the zoom. Example:
                // at zoom 0.5, a cursor 100 pixels right of centre maps to 200 units right of the
                // camera position.
                Assert.Equal(camera.Position + (cursor - screenCentre) / camera.Zoom, grenade);

                // A tile cornered at (-10, -10) must snap outward to (-cell, -cell), where cell is
                // the first tile sprite's width; with a 40-pixel sprite, the rectangle starts at
                // (-40, -40).
                play.Load("300:300:100:5", tiles: "-10:-10:40:40:0");
                int cell = play.Get<Microsoft.Xna.Framework.Graphics.Texture2D[]>("GOCollection._tileSprites")[0].Width;
                Assert.Equal(new Point(-cell, -cell), ((List<Rectangle>)Play.Get(play.Level, "_tileCollection.recs"))[0].Location);
            });
        }
    
        [Fact]
        public void PickupsWorkWhenTheCustomerPassesThroughThem()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                Customer customer = play.Get<Customer>("GOCollection._customer");

                // The Cat item lies in the fall path from (300, 300) down to Y 510, so the
                // customer passes through it while landing.
                play.Load("300:300:100:5", scoreItem: "280:400:Cat");
                play.Seconds(1.5);
                Assert.Equal(1000, play.Get<PlayerSettings>("playerSettings").score);
                Assert.Equal(0, Count(play, "_scoreItemCollection.scoreItems"));
                Assert.Equal(510, customer.Position.Y, 0.01);

                play.Load("300:300:100:5", medkit: "280:500");
                // Damage comes first here: 60 leaves 40 HP, and the medkit beneath the landing
                // spot must restore exactly 100.
                customer.Damage(60, customer);
                play.Seconds(1.5);
                Assert.Equal(100, customer.getHP());

                // Here the pickup comes first and the damage after, so the full 60 damage must be
                // ignored.
                play.Load("300:300:100:5", invincibility: "280:400");
                play.Seconds(1.5);
                customer.Damage(60, customer);
                Assert.Equal(100, customer.getHP());

                play.Load("300:300:100:5", feather: "280:400");
                play.Seconds(1.5);
                // The assertion needs the simulator's gravity to be exactly zero once the feather
                // is taken.
                Assert.Equal(Vector2.Zero, play.Get<FarseerGames.FarseerPhysics.PhysicsSimulator>("GOCollection._pS").Gravity);

                // The chainsaw at X 500 drives left toward the customer, who is juiced on landing
                // and must end the chainsaw and read 100 from getScore within three more seconds.
                play.Load("300:300:100:5", juice: "280:465", chainsaw: "500:497:Left");
                play.Seconds(1.5);
                Assert.True(customer.isJuiced());
                play.Seconds(3);
                Assert.False(First(play, "_chainsawCollection.chainsaws").isAlive());
                Assert.Equal(100, customer.getScore());
            });
        }
    
        [Fact]
        public void SpikesImpaleUntilABlastFlamesBurnAndTntExplodes()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                Customer customer = play.Get<Customer>("GOCollection._customer");

                // The spike lies in the fall path, so the landing customer is impaled.
                play.Load("300:300:100:5", spike: "280:440:0");
                play.Seconds(1.5);
                Assert.True(customer.Stuck);
                Vector2 impaled = customer.Position;
                // A second later the position must be unchanged, with 5 to 40 HP lost while the
                // customer is held on the spike.
                play.Seconds(1);
                Assert.Equal(impaled, customer.Position);
                Assert.InRange(customer.getHP(), 60, 95);
                // The blast 20 units left of and 40 units above the customer must tear it free and
                // move it.
                play.Aim(customer.Position + new Vector2(-20, -40));
                play.Press(Buttons.A);
                play.Seconds(0.6);
                Assert.False(customer.Stuck);
                Assert.NotEqual(impaled, customer.Position);

                // Dropped from (312, 300) onto a flame at X 280, the customer must lose HP and be
                // above Y 500 two seconds later, clear of the Y 510 resting height.
                play.Load("312:300:100:5", flame: "280:476");
                play.Seconds(2);
                Assert.True(customer.getHP() < 100);
                Assert.True(customer.Position.Y < 500);

                // The customer starts at X 320 with TNT to its right at X 450. A grenade near the
                // TNT sets it off, which must hurt the customer, fling it left and start the
                // camera's private _shakeTimer.
                play.Load("320:510:100:5", tnt: "450:476");
                play.Seconds(1);
                Camera2D camera = play.Get<Camera2D>("camera");
                play.Aim(new Vector2(440, 530));
                play.Press(Buttons.A);
                play.Seconds(0.5);
                Assert.Equal(0, Count(play, "_tntCollection.tnts"));
                Assert.True(customer.getHP() < 100);
                Assert.True(customer.getBody().LinearVelocity.X < 0);
                Assert.True((int)Play.Get(camera, "_shakeTimer") > 0);

                // Two TNTs 68 units apart are pushed toward each other at 200 each, and with no
                // grenade thrown both must be gone within half a second.
                play.Load("150:510:100:5", tnt: "500:476,568:476");
                play.Seconds(1);
                First(play, "_tntCollection.tnts").getBody().LinearVelocity = new Vector2(200, 0);
                ((GameObject)((IList)Play.Get(play.Level, "_tntCollection.tnts"))[1]).getBody().LinearVelocity = new Vector2(-200, 0);
                play.Seconds(0.5);
                Assert.Equal(0, Count(play, "_tntCollection.tnts"));
            });
        }

        [Fact]
        public void WhatEndsDuringAnUpdateLetsTheRestOfItsListUpdateInThatFrame()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                // Every kind comes in a pair, so each list still has a member to update after one
                // of its members ends.
                play.Load("150:510:100:5", tnt: "700:476,780:476", chainsaw: "1000:497:Stationary,1090:497:Stationary", tractor: "350:425:Stationary,490:425:Stationary");
                play.Seconds(1);
                play.Aim(new Vector2(280, 300));
                // Press takes two frames, so the two grenades are thrown two frames apart; with
                // equal fuses the second leaves its list two frames after the first, as asserted
                // below.
                play.Press(Buttons.A);
                play.Press(Buttons.A);
                // Each TNT, chainsaw and tractor takes damage equal to its own HP in the same
                // frame; the ToList copy keeps the loop off a list that the damage may change.
                foreach (string list in new[] { "_tntCollection.tnts", "_chainsawCollection.chainsaws", "_tractorCollection.tractors" })
                    foreach (GameObject member in ((IList)Play.Get(play.Level, list)).Cast<GameObject>().ToList())
                        member.Damage(member.getHP(), member);

                string[] explosions = { "_grenadeCollection._explosions", "_tntCollection._explosions", "_chainsawCollection._explosions", "_tractorCollection._explosions" };
                Dictionary<string, List<int>> lifetimes = Lifetimes(play, 200, explosions.Append("_grenadeCollection._grenades").Append("_fTextCollection._fText").ToArray());
                List<int> grenades = lifetimes["_grenadeCollection._grenades"];
                Assert.Equal(2, grenades[1] - grenades[0]);
                // Each explosion list must see two explosions with one shared lifetime. If a
                // member ending mid-update made its neighbour miss that frame's update, the
                // neighbour would last a frame longer and the lifetimes would differ.
                foreach (string list in explosions)
                {
                    Assert.Equal(2, lifetimes[list].Count);
                    Assert.Single(lifetimes[list].Distinct());
                }
                // Four floating texts must appear, and all must last the same number of frames.
                Assert.Equal(4, lifetimes["_fTextCollection._fText"].Count);
                Assert.Single(lifetimes["_fTextCollection._fText"].Distinct());
            });
        }

        [Fact]
        public void EnemiesPatrolHurtTheCustomerAndDieToABlastForPoints()
        {
            Play.Run(play =>
            {
                play.StartPlaying();
                Customer customer = play.Get<Customer>("GOCollection._customer");

                // The platform spans X 600 to 1000 with its top at Y 400, and the manager dropped
                // at X 800 must rest with its bottom on that top, give or take a pixel.
                play.Load("150:510:100:5", tiles: "600:400:400:40:1", manager: "800:270:Right");
                play.Seconds(1);
                GameObject manager = First(play, "_managerCollection.managers");
                Assert.InRange(manager.getBoundingBox().Bottom, 399, 401);
                string turns = "Right";
                // Forty samples a quarter second apart, ten seconds in all, record each change of
                // facing; the manager must stay over the platform and turn at least twice.
                for (int i = 0; i < 40; i++)
                {
                    play.Seconds(0.25);
                    string facing = ((GrenadeGame.GameObjects.Enemies.Enemy)manager).getState();
                    if (!turns.EndsWith(facing)) turns += " " + facing;
                    Assert.InRange(manager.getBoundingBox().Center.X, 600, 1000);
                }
                Assert.StartsWith("Right Left Right", turns);

                // A chainsaw at X 400 heading left must reach the customer at X 150 within 4.5
                // seconds and hurt it without killing it.
                play.Load("150:510:100:5", chainsaw: "400:497:Left");
                play.Seconds(4.5);
                Assert.InRange(customer.getHP(), 1, 99);

                // A stationary manager killed by one blast beneath it must score 1000, and four
                // seconds later it must be gone from its list.
                play.Load("150:510:100:5", manager: "600:410:Stationary");
                play.Seconds(1);
                manager = First(play, "_managerCollection.managers");
                play.Aim(manager.Position + new Vector2(0, 40));
                play.Press(Buttons.A);
                play.Seconds(0.6);
                Assert.False(manager.isAlive());
                Assert.Equal(1000, customer.getScore());
                play.Seconds(4);
                Assert.Equal(0, Count(play, "_managerCollection.managers"));
            });
        }
    }
}
