/*
 * Drives the player character: in the normal state each frame reads keyboard and gamepad input
 * into one of four directions, sets velocity and walk or idle animation, and handles firing, the
 * time power-up, automatic saves and restart. Shots are kept twice, as the ShotNumber count and as
 * the list of orbiting graphics, and in this class every change to one is matched in the other.
 * Firing sets bShootingAnimActive, which blocks walk and idle animation changes until
 * OnAnimComplete sees a Shoot animation end. Kill switches Update to a timed death sequence, and
 * Save, Load and ResetSaves keep a short history of shot count and power-up beside the base
 * object's own state.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Linq;

namespace Crystal_Hunters
{
    class Player : CH_Object
    {
        PlayerState state;
        /// <summary>
        /// The key chosen this frame; UpdateNormal resets it to Keys.None after applying it, so it
        /// never carries over between frames.
        /// </summary>
        Keys direction;
        Direction facingDir;
        /// <summary>
        /// Death stage boundaries in seconds of deathTimer: waiting until 1, fading until 2.5,
        /// death animation until 3.5, final fade until 4, after which the level restarts.
        /// </summary>
        float deathTimer;
        float deathWait;
        float deathStartFade;
        float deathPlayAnim;
        float deathLength;

        /// <summary>
        /// Direction input is only accepted while inputTimer is below inputShotTime, and the idle
        /// animation needs inputTimer at zero or below.
        /// </summary>
        float inputTimer;
        float inputShotTime;

        string holdAnim;

        public int ShotNumber;
        /// <summary>
        /// One OrbitGraphic per shot held, so its length matches ShotNumber.
        /// </summary>
        List<OrbitGraphic> shots;

        public bool hasTimePowerup;

        /// <summary>
        /// Rolling history of shot count and time power-up; Load restores from its oldest entry.
        /// </summary>
        List<PlayerSaveState> mySaveState;

        /// <summary>
        /// saveTimer counts up to saveTime and holds there until the player moves, which then
        /// triggers an automatic save.
        /// </summary>
        float saveTimer;
        float saveTime;

        bool bShootingAnimActive;

        public string playerType;

        /// <summary>
        /// Every animation is registered in a _Boy and a _Girl version because names are looked up
        /// by appending playerType, so any new animation prefix needs both.
        /// </summary>
        public Player(Texture2D texture, Vector2 position, Int32 width, Int32 height, string name)
            : base(null, position, width, height, name, Color.White)
        {
            type = CH_Type.Player;

            myAnimations = new AnimSet(texture);
            myAnimations.AddAnimation("Down_Boy", 5, 4, 0, 0, 0, 32, 32, true);
            myAnimations.AddAnimation("Left_Boy", 5, 4, 0, 0, 1, 32, 32, true);
            myAnimations.AddAnimation("Right_Boy", 5, 4, 0, 0, 2, 32, 32, true);
            myAnimations.AddAnimation("Up_Boy", 5, 4, 0, 4, 0, 32, 32, true);
            myAnimations.AddAnimation("Idle Down_Boy", 5, 1, 0, 0, 0, 32, 32, true);
            myAnimations.AddAnimation("Idle Left_Boy", 5, 1, 0, 0, 1, 32, 32, true);
            myAnimations.AddAnimation("Idle Right_Boy", 5, 1, 0, 0, 2, 32, 32, true);
            myAnimations.AddAnimation("Idle Up_Boy", 5, 1, 0, 4, 0, 32, 32, true);
            myAnimations.AddAnimation("Death_Boy", 8, 11, 0, 0, 1, 32, 96, false);
            myAnimations.AddAnimation("Raise_Crystal_Boy", 5, 11, 0, 0, 2, 32, 96, false);
            myAnimations.AddAnimation("Raise_Crystal_Idle_Boy", 2, 2, 0, 9, 2, 32, 96, true);
            myAnimations.AddAnimation("Shoot_Down_Boy", 5, 2, 0, 4, 1, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Left_Boy", 5, 2, 0, 6, 2, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Right_Boy", 5, 2, 0, 4, 2, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Up_Boy", 5, 2, 0, 6, 1, 32, 32, false);


            myAnimations.AddAnimation("Up_Girl", 5, 4, 0, 4, 9, 32, 32, true);
            myAnimations.AddAnimation("Right_Girl", 5, 4, 0, 0, 11, 32, 32, true);
            myAnimations.AddAnimation("Left_Girl", 5, 4, 0, 0, 10, 32, 32, true);
            myAnimations.AddAnimation("Down_Girl", 5, 4, 0, 0, 9, 32, 32, true);            
            myAnimations.AddAnimation("Idle Down_Girl", 5, 1, 0, 0, 9, 32, 32, true);
            myAnimations.AddAnimation("Idle Right_Girl", 5, 1, 0, 0, 11, 32, 32, true);
            myAnimations.AddAnimation("Idle Left_Girl", 5, 1, 0, 0, 10, 32, 32, true);
            myAnimations.AddAnimation("Idle Up_Girl", 5, 1, 0, 4, 9, 32, 32, true);
            myAnimations.AddAnimation("Death_Girl", 8, 11, 0, 0, 4, 32, 96, false);
            myAnimations.AddAnimation("Raise_Crystal_Girl", 5, 11, 0, 0, 5, 32, 96, false);
            myAnimations.AddAnimation("Raise_Crystal_Idle_Girl", 2, 2, 0, 9, 5, 32, 96, true);
            myAnimations.AddAnimation("Shoot_Down_Girl", 5, 2, 0, 4, 10, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Left_Girl", 5, 2, 0, 6, 11, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Right_Girl", 5, 2, 0, 4, 11, 32, 32, false);
            myAnimations.AddAnimation("Shoot_Up_Girl", 5, 2, 0, 6, 10, 32, 32, false);

            playerType = "Boy";

            myAnimations.SetAnimation("Idle Down_" + playerType);
            // Hooks the callback that clears bShootingAnimActive when a shoot animation ends.
            myAnimations.OnAnimComplete += new Delegate_AnimComplete(OnAnimComplete);

            bShootingAnimActive = false;

            LayerDepth = 0.7f;
            LayerDepthPriority = 0.9f;
            deathTimer = 0;
            deathWait = 1f;
            deathStartFade = 2.5f;
            deathPlayAnim = 3.5f;
            deathLength = 4.0f;

            state = PlayerState.Normal;

            direction = Keys.None;

            inputTimer = 0;
            inputShotTime = .45f;

            holdAnim = "Idle Down_" + playerType;
            
            bIsCollidable = true;
            bIsActive = true;
            bIsVisible = true;

            facingDir = Direction.Down;

            ShotNumber = 0;
            shots = new List<OrbitGraphic>();

            Speed = 2;

            saveTimer = 0f;
            saveTime = .5f;

            mySaveState = new List<PlayerSaveState>();
            // Seeds the history so Load has an entry before any Save.
            mySaveState.Add(new PlayerSaveState(ShotNumber, hasTimePowerup));
        }

        /// <summary>
        /// The animation advances before the state handler runs; in the Pushed state nothing else
        /// is updated.
        /// </summary>
        public override void Update(GameTime gametime)
        {
            myAnimations.Update(gametime);

            switch(state)
            {
                case PlayerState.Normal:
                    UpdateNormal(gametime);
                    break;
                case PlayerState.Dying:
                    UpdateDying(gametime);
                    break;
                case PlayerState.Pushed:
                    break;
            }
        }

        public void RectifyCollisions()
        {
            GameManager.navigationMesh.CheckStuck(this);
        }

        void UpdateShots(GameTime gametime)
        {
            for(int i = 0; i < shots.Count; i++)
            {
                shots[i].Update(gametime);
            }
        }

        void UpdateNormal(GameTime gametime)
        {
            UpdateShots(gametime);

            //Determine character intended direction
            if (!GameHelper.LockCharacterInput)
            {
                // Checks run in the order Up, Down, Left, Right, so the first held direction wins.
                // Vertical input is taken only while Velocity.X is zero and horizontal only while
                // Velocity.Y is zero, so a turn onto the other axis waits until motion on the
                // current axis has stopped.
                if ((InputHelper.IsKeyHeld(Keys.Up) || InputHelper.IsKeyHeld(Keys.W) || InputHelper.IsDirectionPressed(Direction.Up, 0.6f) || InputHelper.IsButtonHeld(Buttons.DPadUp))
                    && Velocity.X == 0 && inputTimer < inputShotTime)
                {
                    direction = Keys.Up;
                    facingDir = Direction.Up;
                }
                else if ((InputHelper.IsKeyHeld(Keys.Down) || InputHelper.IsKeyHeld(Keys.S) || InputHelper.IsDirectionPressed(Direction.Down, 0.6f) || InputHelper.IsButtonHeld(Buttons.DPadDown))
                    && Velocity.X == 0 && inputTimer < inputShotTime)
                {
                    direction = Keys.Down;
                    facingDir = Direction.Down;
                }
                else if ((InputHelper.IsKeyHeld(Keys.Left) || InputHelper.IsKeyHeld(Keys.A) || InputHelper.IsDirectionPressed(Direction.Left, 0.6f) || InputHelper.IsButtonHeld(Buttons.DPadLeft))
                    && Velocity.Y == 0 && inputTimer < inputShotTime)
                {
                    direction = Keys.Left;
                    facingDir = Direction.Left;
                }
                else if ((InputHelper.IsKeyHeld(Keys.Right) || InputHelper.IsKeyHeld(Keys.D) || InputHelper.IsDirectionPressed(Direction.Right, 0.6f) || InputHelper.IsButtonHeld(Buttons.DPadRight))
                    && Velocity.Y == 0 && inputTimer < inputShotTime)
                {
                    direction = Keys.Right;
                    facingDir = Direction.Right;
                }
                else if (!InputHelper.IsKeyHeld(direction))
                {
                    direction = Keys.None;
                }
            }
            else
            {
                direction = Keys.None;
            }

            saveTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
            // Example: standing still for 3 seconds leaves saveTimer held at 0.5, so the first
            // moving frame saves at once and the next save follows 0.5 seconds later. In chapter
            // 2, level 2 the timer restarts without saving.
            if (saveTimer >= saveTime)
            {
                saveTimer = saveTime;
                if (direction != Keys.None)
                {
                    if (GameManager.mainLevelManager.currentChapter == 2 &&
                        GameManager.mainLevelManager.currentLevel == 2)
                        saveTimer = 0;
                    else
                    {
                        GameManager.CrystalSave(false);
                        saveTimer = 0;
                    }
                }
            }

            //Move on the correct axis or animate correct idle
            switch (direction)
            {
                // Only the axis for the chosen direction is written; the other velocity component
                // is left unchanged.
                case Keys.Left:
                    Velocity.X = -1;
                    Speed = 2;
                    if (!bShootingAnimActive)
                    {
                        myAnimations.SetAnimation("Left_" + playerType);
                    }
                    break;
                case Keys.Right:
                    Velocity.X = 1;
                    Speed = 2;

                    if (!bShootingAnimActive)
                    {
                        myAnimations.SetAnimation("Right_" + playerType);
                    }
                    break;
                case Keys.Up:
                    Velocity.Y = -1;
                    Speed = 2;

                    if (!bShootingAnimActive)
                    {
                        myAnimations.SetAnimation("Up_" + playerType);
                    }
                    break;
                case Keys.Down:
                    Velocity.Y = 1;
                    Speed = 2;

                    if (!bShootingAnimActive)
                    {
                        myAnimations.SetAnimation("Down_" + playerType);
                    }
                    break;
                case Keys.None:
                    // The idle animation is only set when standing exactly on the 16-unit grid: a
                    // position of (32,48) qualifies, (33,48) does not.
                    if (inputTimer <= 0 &&
                        Position.X % 16 == 0 &&
                        Position.Y % 16 == 0)
                    {
                        if (!bShootingAnimActive)
                        {
                            myAnimations.SetAnimation("Idle " + facingDir.ToString() + "_" + playerType);
                        }
                    }
                    break;
            }

            direction = Keys.None;

            //If standing still correct position on search node
            if (Velocity.X == 0 && Velocity.Y == 0)
            {
                LockOnCenterNode();
            }

            //Proceed with base update
            base.Update(gametime);

            //Check for firing button press
            if (InputHelper.FireButtonsPressed() && ShotNumber > 0 && !GameHelper.LockCharacterInput
                && GameManager.inGameTimer >= GameManager.inGameTime)
            {
                //If so remove capacity and add bullet in correct direction and play animations
                GameManager.ObjectManager.FireBullet(facingDir, CenterPoint, this);
                // Firing also waits until GameManager.inGameTimer reaches inGameTime. Removing the
                // last graphic keeps the list length equal to ShotNumber, and since ShotNumber was
                // above zero the list is not empty here.
                ShotNumber--;
                shots.RemoveAt(shots.Count - 1);
                // Set so the movement switch leaves the shoot animation running until
                // OnAnimComplete clears the flag.
                bShootingAnimActive = true;
                myAnimations.SetAnimation("Shoot_" + facingDir.ToString() + "_" + playerType);
            }

            //Handle Player Power ups
            if (InputHelper.WasKeyPressed(Keys.LeftControl))
            {
                // Single use: sets GameManager.slowTime once and consumes the power-up.
                if (hasTimePowerup == true)
                {
                    GameManager.slowTime = true;
                    hasTimePowerup = false;
                }
            }

            //Check for Restart buttons
            var usePersistent = false;
            if (InputHelper.RestartButtonsPressed() && !GameHelper.LockCharacterInput)
            {
                // bLoading is raised before CrystalLoad; usePersistent is a local false, so the
                // load runs on every accepted restart press.
                GameManager.bLoading = true;

                if (!usePersistent)
                    GameManager.CrystalLoad(false);
             
            }
        }

        /// <summary>
        /// Returns the current death stage. deathTimer is scaled by GameManager.TimeModifier, so
        /// slowed time stretches the sequence. Example: at deathTimer 3.0 the stage is Death_Anim.
        /// </summary>
        public DeathState UpdateDying(GameTime gametime)
        {
            DeathState deathstate = DeathState.Death_Wait;

            UpdateShots(gametime);

            deathTimer += (float)gametime.ElapsedGameTime.TotalSeconds * GameManager.TimeModifier;
            if (deathTimer < deathWait)
            {
                deathstate = DeathState.Death_Wait;
            }
            else if (deathTimer < deathStartFade)
            {
                deathstate = DeathState.Death_Fade;
                // Runs on every frame of the fade stage, not just once.
                EffectsManager.ClearEffects(false);
            }
            else if (deathTimer < deathPlayAnim)
            {
                deathstate = DeathState.Death_Anim;
                // Comparing the current name starts the death animation and sound only on the
                // first frame of this stage.
                if (myAnimations.GetAnimName() != "Death_" + playerType)
                {
                    myAnimations.SetAnimation("Death_" + playerType);
                    Game1.audioManager.Play("Sound_Bank", "Player_Death");
                }

                myAnimations.Update(gametime);
            }
            else if (deathTimer < deathLength)
            {
                deathstate = DeathState.Death_FinalFade;
            }
            else
            {
                deathstate = DeathState.Death_End;
                // deathTimer is not cleared here; Kill sets it back to zero when the next death
                // begins.
                GameManager.RestartLevel(true);

                state = PlayerState.Normal;
            }
            return deathstate;
        }

        public void Reset()
        {
            bShootingAnimActive = false;
            myAnimations.SetAnimation("Idle Down_" + playerType);
        }

        /// <summary>
        /// Orbiting shots are drawn first, then the sprite centred on CenterPoint at LayerDepth.
        /// </summary>
        public override void Draw(SpriteBatch SB, float alpha)
        {
            for(int i = 0; i < shots.Count; i++)
            {
                shots[i].Draw(SB);
            }
            
            Color white = Color.White;

            myAnimations.Draw(SB, CenterPoint, white, SpriteEffects.None, LayerDepth);

        }

        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
            // Only direct hits kill, and only while playing and not already dying, so continued
            // laser contact does not restart the death.
            if (state != PlayerState.Dying && GameManager.GameState == GameState.Playing)
            {
                if (direct)
                {
                    Game1.audioManager.Play("Sound_Bank", "Laser_Death");
                    GameManager.KillPlayer();
                }
            }
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // A moving Blocker pushes the player back by undoing this frame's step (Velocity times
            // Speed); CollisionRect is rebuilt from the new position before snapping to the node
            // center.
            if (collidingActor.name == "Blocker")
            {
                if (collidingActor.Velocity.X != 0 || collidingActor.Velocity.Y != 0)
                {
                    Position -= (Velocity * Speed);
                    CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
                    LockOnCenterNode();
                    return true;
                }
            }
            // Otherwise the base reaction runs only when the other actor treats the player as
            // collidable; if not, the contact is ignored and true is returned.
            if (collidingActor.IsCollidable(this))
            {
                return base.CollisionReaction(collidingActor);
            }
                
            return true;
        }

        public override void Kill()
        {
            myAnimations.SetAnimation("Idle Down_" + playerType);
            myAnimations.SetAnimation("Idle Down_" + playerType);
            // Entering Dying makes Update run UpdateDying; ClearShots empties the list and resets
            // ShotNumber together.
            state = PlayerState.Dying;
            deathTimer = 0;
            ClearShots();
        }

        public override bool IsCollidable(Actor toCheck)
        {
            // The player reports itself as not collidable to any Sleeper; all other types use the
            // base rule.
            if (toCheck.type == CH_Type.Sleeper)
                return false;
            return base.IsCollidable(toCheck);
        }

        //----------------------------------------------------------------
        //  Player added power
        //--------------------------------------------------------------

        public void AddShot(int numShots)
        {
            // Each new shot orbits 45 degrees past the previous one. Example: with no shots,
            // AddShot(3) gives angles 45, 90 and 135. This relies on shots holding ShotNumber
            // minus one graphics before each add.
            float angle = 45;
            for(int i = 0; i < numShots; i++)
            {
                ShotNumber++;
                if(ShotNumber != 1)
                {
                    angle = (shots[shots.Count - 1].angle + 45);
                }
                shots.Add(new OrbitGraphic(this, LayerDepth, Game1.sprCrystal_ShotSingle, angle));
            }
        }

        Node_W OnSavePanel()
        {
            // Returns the node under the player's center when any occupant there is a save panel,
            // otherwise null.
            Node_W thisNode = GameManager.navigationMesh.GetNodeAtPosition(CenterPoint);

            bool onPanel = false;

            for (int i = 0; i < thisNode.myOccupants.Count; i++)
            {
                if (thisNode.myOccupants[i].type == CH_Type.SavePanel)
                { 
                    onPanel = true; 
                }
            }

            if (!onPanel)
            {
                thisNode = null;
            }

            return thisNode;

        }

        void TriggerSaveLoadEvent()
        {
            // On a save panel, a successful save enables every save panel on that node; anywhere
            // else it loads and counts one more crystal spent.
            Node_W CurNode = OnSavePanel();
            if (CurNode != null)
            {
                if (GameManager.CrystalSave(false))
                {
                    for (int i = 0; i < CurNode.myOccupants.Count; i++)
                    {
                        if (CurNode.myOccupants[i].type == CH_Type.SavePanel)
                        {
                            CH_SavePanel theActor = (CH_SavePanel)CurNode.myOccupants[i];
                            theActor.Enable(true);
                        }
                    }
                }
            }
            else
            {

                GameManager.CrystalLoad(false);
                GameManager.CrystalsSpent++;
            }
        }

        public void ClearShots()
        {
            shots.Clear();
            ShotNumber = 0;
        }

        public override void GetLayerDepth()
        {
            // During player death the sprite goes to depth 1.0; otherwise 0.001 is added to the
            // base depth, so the player differs from objects given the same base value.
            if (GameManager.GameState == GameState.PlayerDeath)
            {
                LayerDepth = 1.0f;
                return;
            }

            base.GetLayerDepth();

            LayerDepth += 0.001f;
        }

        public override void Save()
        {
            mySaveState.Add(new PlayerSaveState(ShotNumber, hasTimePowerup));
            // Trimmed once the history reaches GameHelper.numSaves entries. Example: with numSaves
            // 5, adding the fifth entry removes the oldest, leaving four.
            if (mySaveState.Count >= GameHelper.numSaves)
                mySaveState.RemoveAt(0);

            base.Save();
        }

        public override void Load()
        {
            // Restores from index 0, the oldest kept entry. Shots are rebuilt through AddShot, so
            // their orbit angles restart at 45.
            hasTimePowerup = mySaveState[0].s_hasTimePowerup;
            shots.Clear();
            ShotNumber = 0;
            AddShot(mySaveState[0].s_ShotNumber);

            base.Load();

            myAnimations.SetAnimation("Idle Down_" + playerType);
        }

        public override void ResetSaves()
        {
            // Reseeds with the current state so Load still has an entry to read.
            mySaveState.Clear();
            mySaveState.Add(new PlayerSaveState(ShotNumber, hasTimePowerup));

            base.ResetSaves();
        }

        //----------------------------------------------------------------
        //  Gender-dependent methods
        //--------------------------------------------------------------

        public void SetGender(string gender)
        {
            // Any string is accepted, but animations are only registered for the Boy and Girl
            // suffixes.
            playerType = gender;
            myAnimations.SetAnimation("Idle Down_" + playerType);
        }

        public void SwapGender()
        {
            // Any value other than Boy becomes Boy.
            if (playerType == "Boy")
                playerType = "Girl";
            else
                playerType = "Boy";

            myAnimations.SetAnimation("Idle Down_" + playerType);
        }

        public string GetGender()
        {
            return playerType;
        }

        public bool IsBoy()
        {
            if (playerType == "Boy")
                return true;
            else
                return false;
        }

        /// <summary>
        /// Called by myAnimations when an animation ends; logs its name and clears the shooting
        /// flag for any animation whose name begins with Shoot.
        /// </summary>
        public void OnAnimComplete(string animName)
        {
            Console.WriteLine("Anim Complete: " + animName);

            if (animName.StartsWith("Shoot"))
            {
                bShootingAnimActive = false;
            }
        }
    }
}
