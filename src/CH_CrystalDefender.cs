/*
 * Implements a pushable crystal block whose behaviour is a timed state machine driven by bullet
 * hits. A bullet hitting it in Normal turns it into a pushable Egg. A second hit while it is an
 * egg sends it back to its start position as an invisible, non-collidable object and posts a
 * string event. Timers in Update return both the Egg and the Invisible phases to Normal.
 * CollisionReaction and IsCollidable decide push direction and pass-through for each state, while
 * Update moves the block only when it has velocity and snaps it to a node once it stops. Save,
 * Load and ResetSaves keep a rolling list of state snapshots alongside the base class's own.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class CH_CrystalDefender : CH_Object
    {
        /// <summary>
        /// Update and CollisionReaction act on Normal, Egg, EggWarn, Invisible and InvisibleWarn;
        /// each Egg/Invisible pair shares one stateTimer, so its Warn phase begins part-way through
        /// the same countdown.
        /// </summary>
        public DefenderState myState;
        /// <summary>
        /// Spawn position captured at construction; the second bullet hit teleports the defender
        /// back here.
        /// </summary>
        Vector2 basePosition;

        /// <summary>
        /// Seconds on stateTimer at which Invisible ends; invisibleWarnTime marks the earlier
        /// switch to InvisibleWarn, so with the constructor's 10 and 7 the warning lasts 3 seconds.
        /// </summary>
        float invisibleTime;
        float invisibleWarnTime;

        /// <summary>
        /// Same pair for the Egg phase: with 10 and 7 the defender stays pushable for 10 seconds
        /// after the hit, the last 3 of them as EggWarn.
        /// </summary>
        float eggTime;
        float eggWarnTime;

        /// <summary>
        /// Seconds spent in the current Egg or Invisible cycle; zeroed only by the bullet hits that
        /// enter those phases, not at the switch to a Warn state.
        /// </summary>
        float stateTimer;

        /// <summary>
        /// Set while the defender has velocity; once velocity returns to zero, Update uses it to
        /// snap to a node exactly once per move.
        /// </summary>
        bool bHasSaved;

        /// <summary>
        /// Rolling state snapshots; Load reads index 0, so the constructor and ResetSaves each seed
        /// one entry before any Save.
        /// </summary>
        List<DefenderSaveState> mySaveState;

        /// <summary>
        /// Created lazily in Update and shown only during InvisibleWarn, as a cue that the defender
        /// is about to reappear.
        /// </summary>
        DefenderSpawnEffect m_SpawnEffect;

        //Constructor
        //Nothing fancy, simply calls the Parent's constructor then sets up more specific member variables for this type of object
        public CH_CrystalDefender(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.CrystalDefender;
            myState = DefenderState.Normal;
            basePosition = position;
            Speed = 2.0f;
            bHasSaved = false;

            invisibleTime = 10;
            invisibleWarnTime = 7;
            eggTime = 10;
            eggWarnTime = 7;

            mySaveState = new List<DefenderSaveState>();
            mySaveState.Add(new DefenderSaveState(myState, invisibleTime, invisibleWarnTime, eggTime, eggWarnTime, stateTimer));
        }

        public override void Update(GameTime gametime)
        {
            #region Spawn Effect Stuff...
            // The effect follows CenterPoint every frame; on the first Update it is created at
            // that point.
            if (m_SpawnEffect != null)
            {
                m_SpawnEffect.Pos = CenterPoint;
            }
            else
            {
                m_SpawnEffect = DefenderSpawnEffect.CreateEffect(null, CenterPoint);
            }

            // Hidden by default each frame; only the InvisibleWarn branch turns it back on.
            m_SpawnEffect.Visible = false;
            #endregion

            #region Handle Defender State
            switch (myState)
            {
                case DefenderState.Egg:
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                    // While it isn't being pushed, the egg is held on its node every frame.
                    if (Velocity.X == 0 && Velocity.Y == 0)
                        LockOnCenterNode();

                    if (stateTimer >= eggWarnTime)
                    {
                        myState = DefenderState.EggWarn;
                        DebugColor = Color.Green;
                    }

                    m_SpawnEffect.Visible = false;
                    break;
                case DefenderState.EggWarn:
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                    // stateTimer is not reset at the warn switch, so this fires eggTime seconds
                    // after the hit, e.g. at 10 seconds with the constructor's values.
                    if (stateTimer >= eggTime)
                    {
                        myState = DefenderState.Normal;
                        DebugColor = Color.LightPink;
                        myAnimations.SetAnimation("Defending");
                    }

                    m_SpawnEffect.Visible = false;
                    break;
                case DefenderState.Invisible:
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                    if (stateTimer >= invisibleWarnTime)
                    {
                        myState = DefenderState.InvisibleWarn;
                        DebugColor = Color.Purple;
                    }

                    m_SpawnEffect.Visible = false;
                    break;
                case DefenderState.InvisibleWarn:
                    stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                    if (stateTimer >= invisibleTime)
                    {
                        // Reappears only if nothing overlaps its area; otherwise it stays in
                        // InvisibleWarn and retries every frame.
                        if (!GameManager.ObjectManager.CheckCollision(this))
                        {
                            myState = DefenderState.Normal;
                            DebugColor = Color.LightPink;
                            myAnimations.SetAnimation("Defending");
                            // Restores the collisions that the invisibility hit turned off.
                            bIsCollidable = true;
                        }
                    }
                    m_SpawnEffect.Visible = true;
                    break;
                default:
                    break;
            }
            #endregion

            #region Handle Movement
            if (Velocity.X == 0 && Velocity.Y == 0)
            {
                // It was moving on an earlier Update and has now stopped, so snap to a node and
                // clear the flag.
                if (bHasSaved)
                {
                    LockOnCenterNode();
                    bHasSaved = false;
                }
            }
            else
            {
                if (!bHasSaved)
                    bHasSaved = true;

                // Only a moving defender runs the base update.
                base.Update(gametime);
            }
            #endregion
        }

        #region OnCollision
        /// <summary>
        /// Returns whether the contact counts as a collision: false while invisible, and in the Egg
        /// states a collidable actor that is neither the player nor a bullet gets the base
        /// reaction.
        /// </summary>
        public override bool CollisionReaction(Actor collidingActor)
        {
            if (collidingActor == this)
                return base.CollisionReaction(collidingActor);


            bool result = true;
            switch (myState)
            {
                case DefenderState.Normal:
                    // An active bullet turns a Normal defender into a pushable egg and is
                    // deactivated here so it hits nothing else.
                    if (collidingActor.name == "Bullet" && collidingActor.bIsActive)
                    {
                        Game1.audioManager.Play("Sound_Bank", "Bullet_Hit_Defender_1");
                        stateTimer = 0;
                        myState = DefenderState.Egg;
                        DebugColor = Color.Moccasin;
                        myAnimations.SetAnimation("Pushable");
                        collidingActor.bIsActive = false;
                    }
                    break;
                case DefenderState.Egg:
                case DefenderState.EggWarn:
                    // The player pushes only when its centre lines up exactly with the egg's on
                    // one axis; the egg moves one unit per axis away from the player, and only if
                    // the navigation mesh reports no block that way. E.g. equal X with the
                    // player's centre lower (larger Y) sets Velocity.Y to -1, pushing the egg up.
                    if (collidingActor.type == CH_Type.Player)
                    {
                        if (collidingActor.CollisionRect.Center.X == CollisionRect.Center.X)
                        {
                            if (collidingActor.CollisionRect.Center.Y > CollisionRect.Center.Y)
                            {
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision)
                                    Velocity.Y = -1;
                            }
                            else
                            {
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                                    Velocity.Y = 1;
                            }
                        }
                        else if (collidingActor.CollisionRect.Center.Y == CollisionRect.Center.Y)
                        {
                            if (collidingActor.CollisionRect.Center.X > CollisionRect.Center.X)
                            {
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision)
                                    Velocity.X = -1;
                            }
                            else
                            {
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                                    Velocity.X = 1;
                            }
                        }
                    }
                    else if (collidingActor.name == "Bullet" && collidingActor.bIsActive)
                    {
                        // A second hit while it is an egg: the bullet is killed, and the defender
                        // becomes non-collidable, returns to basePosition at rest and posts its
                        // own name as an event.
                        Game1.audioManager.Play("Sound_Bank", "Bullet_Hit_Defender_2");
                        stateTimer = 0;
                        myState = DefenderState.Invisible;
                        bIsCollidable = false;
                        CrystalShatter.CreateEffect(null, collidingActor.CenterPoint);
                        collidingActor.Kill();
                        DebugColor = Color.White;

                        Position = basePosition;
                        Velocity = Vector2.Zero;
                        // Refreshes the collision rect after the teleport so later checks use the
                        // base position.
                        UpdateCollisionRect();
                        StringEventManager.PostEvent(name);
                    }
                    else if (collidingActor.IsCollidable(this))
                    {
                        return base.CollisionReaction(collidingActor);
                    }
                    break;
                case DefenderState.Invisible:
                case DefenderState.InvisibleWarn:
                    // Invisible defenders ignore every contact.
                    result = false;
                    break;
            }
            return result;
        }
        #endregion

        #region Special Checks for Collisions
        /// <summary>
        /// Player1 passes through the defender while it moves, so the player does not block a push
        /// it started; nothing collides with it while it is invisible.
        /// </summary>
        public override bool IsCollidable(Actor toCheck)
        {
            bool result = true;
        
                //If the object trying to collide is the player while the defender is in motion,
                //make sure it doesn't collide
            if (toCheck == GameManager.Player1)
            {
                if (Velocity.X != 0 || Velocity.Y != 0)
                    result = false;
            }

            if (myState == DefenderState.Invisible || myState == DefenderState.InvisibleWarn)
            {
                result = false;
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Empty override: laser hits have no effect on this object.
        /// </summary>
        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            // Nothing is drawn during either invisible phase.
            if (myState != DefenderState.Invisible && myState != DefenderState.InvisibleWarn)
                base.Draw(SB, alpha);
        }

        public override void Save()
        {
            mySaveState.Add(new DefenderSaveState(myState, invisibleTime, invisibleWarnTime, eggTime, eggWarnTime, stateTimer));
            // Drops the oldest snapshot once the list reaches GameHelper.numSaves, leaving
            // numSaves - 1 after each Save.
            if (mySaveState.Count >= GameHelper.numSaves)
                mySaveState.RemoveAt(0);
            base.Save();
        }

        public override void Load()
        {
            // Restores from index 0, the oldest retained snapshot, before the base class restores
            // its own fields.
            myState = mySaveState[0].s_myState;
            eggTime = mySaveState[0].s_eggTime;
            eggWarnTime = mySaveState[0].s_eggWarnTime;
            invisibleTime = mySaveState[0].s_invisibleTime;
            invisibleWarnTime = mySaveState[0].s_invisibleWarnTime;
            stateTimer = mySaveState[0].s_stateTimer;

            base.Load();
        }

        public override void ResetSaves()
        {
            // Discards history and records the current state as the only snapshot.
            mySaveState.Clear();
            mySaveState.Add(new DefenderSaveState(myState, invisibleTime, invisibleWarnTime, eggTime, eggWarnTime, stateTimer));

            base.ResetSaves();
        }
    }
}
