/*
 * Drives a patrolling enemy that moves one cardinal step per frame, turns clockwise when it hits
 * something, and dashes at triple speed toward the player once the player lines up with it and the
 * charge timer has filled. When it overlaps a player who has not moved since the previous
 * overlapping frame, it stops on the nearest navigation node and holds there. It stays until the
 * player steps more than 32 pixels off the line it locked onto, then reverses and resumes
 * patrolling. Update runs this state machine each frame, while CollisionReaction and SetVelocity
 * share myDirection, Velocity and Speed with it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class CH_Blocker : CH_Object
    {
        /// <summary>
        /// Selects the branch of Update: Idle, SpotsPlayer and ShootPlayer all run the same
        /// patrol-and-dash code, and CaughtPlayer runs the hold-and-release code.
        /// </summary>
        EnemySearchState state;
        /// <summary>
        /// Facing used for the animation name, for SetVelocity, for the clockwise turn in
        /// CollisionReaction and for the reversal on release.
        /// </summary>
        Direction myDirection;

        /// <summary>
        /// Seconds stateTimer must reach before a dash may start.
        /// </summary>
        private float chargeTime;
        /// <summary>
        /// Starts at 0.5, so with a 2.5 second charge time the first dash is possible about 2
        /// seconds after the blocker starts updating.
        /// </summary>
        private float stateTimer;
        /// <summary>
        /// Player position seen on the last overlapping frame, compared against the current one to
        /// detect a player standing still.
        /// </summary>
        private Vector2 prevPlayerPos;
        /// <summary>
        /// Direction.None means the CaughtPlayer setup has not run yet, so it is done once per
        /// capture and cleared on release.
        /// </summary>
        private Direction lockedIn;
        /// <summary>
        /// True while a dash sighting is active, so LockOnCenterNode runs only at the start of it;
        /// cleared when the player leaves line of sight.
        /// </summary>
        private bool charging;
        public CH_Blocker(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.CrystalBlocker;
            bAwake = true;

            myDirection = Direction.Down;   //starting direction for State Idle

            state = EnemySearchState.Idle;   //set Default State

            // A unit velocity along +Y matches the starting Down facing.
            Velocity.X = 0;
            Velocity.Y = 1;

            Speed = 1;

            stateTimer = 0.5f;
            chargeTime = 2.5f;
            prevPlayerPos = new Vector2(0, 0);
            lockedIn = Direction.None;
            charging = false;
        }

        public override void Update(GameTime gametime)
        {
            // While asleep only the animation advances; no movement, collision or state change
            // happens.
            if (bAwake)
            {
                //change animation
                switch (myDirection)
                {
                    case Direction.Up:
                        myAnimations.SetAnimation("Up");
                        break;
                    case Direction.Left:
                        myAnimations.SetAnimation("Left");
                        break;
                    case Direction.Right:
                        myAnimations.SetAnimation("Right");
                        break;
                    case Direction.Down:
                        myAnimations.SetAnimation("Down");
                        break;
                }//end of animation switch

                switch (state)
                {
                    case EnemySearchState.Idle:
                    case EnemySearchState.SpotsPlayer:
                    case EnemySearchState.ShootPlayer:
                        //move the actor
                        Position += Velocity * (Speed * GameManager.TimeModifier);

                        // The rectangle is rebuilt before the collision checks so they test the
                        // new position.
                        CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);

                        // Time is accumulated in seconds from the game clock and reset only when a
                        // dash starts.
                        stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                        GameManager.ObjectManager.CheckCollision(this);
                        // Passing this as the colliding actor sends a tile hit through the
                        // non-player branch of CollisionReaction, which steps back and turns.
                        if (CheckTileCollision())
                        {
                            CollisionReaction(this);
                        }

                        //Check Player intersecting
                        if (CollisionRect.Intersects(GameManager.Player1.CollisionRect))
                        {
                            // A catch needs two overlapping frames with the same player position,
                            // for example the player at (64,96) on both; a moving player only
                            // refreshes prevPlayerPos.
                            if (GameManager.Player1.Position == prevPlayerPos)
                            {
                                Speed = 1f;
                                state = EnemySearchState.CaughtPlayer;
                            }

                            prevPlayerPos = GameManager.Player1.Position;
                        }

                        Direction tmpDir;
                        //Check Player Lined Up to shoot
                        switch (LineOfSight(GameManager.Player1.CenterPoint, out tmpDir))
                        {
                            // Losing sight cancels any dash and restores a unit velocity from the
                            // current facing, but Speed keeps its last value until a collision or
                            // capture resets it.
                            case VisibleType.NotVisible:
                                state = EnemySearchState.Idle;
                                charging = false;
                                SetVelocity();
                                break;
                            case VisibleType.FullVisible:
                                // Since && binds tighter than ||, this reads as (X within 7 pixels
                                // or Y within 7 pixels) and charge ready; for example player X 100
                                // against blocker X 95 counts as lined up.
                                if ((GameManager.Player1.CenterPoint.X > CenterPoint.X - 7 && GameManager.Player1.CenterPoint.X < CenterPoint.X + 7
                                    || GameManager.Player1.CenterPoint.Y > CenterPoint.Y - 7 && GameManager.Player1.CenterPoint.Y < CenterPoint.Y + 7)
                                    && stateTimer >= chargeTime)
                                {
                                    // Snaps to a node only on the first dash of a sighting so the
                                    // dash starts on the grid.
                                    if (!charging)
                                    {
                                        LockOnCenterNode();
                                        charging = true;
                                    }

                                    // Dash speed stays 3 after stateTimer resets, until
                                    // CollisionReaction or a capture sets it back to 1.
                                    Speed = 3;
                                    float distanceX = Math.Abs(GameManager.Player1.CenterPoint.X - CenterPoint.X);
                                    float distanceY = Math.Abs(GameManager.Player1.CenterPoint.Y - CenterPoint.Y);
                                    // The larger gap picks the axis and ties go vertical; if the
                                    // player centre equals the blocker's on that axis, neither
                                    // branch runs and velocity is left unchanged.
                                    if (distanceX > distanceY)
                                    {
                                        if (GameManager.Player1.CenterPoint.X < CenterPoint.X)
                                        {
                                            myDirection = Direction.Left;
                                            Velocity.X = -1;
                                            Velocity.Y = 0;
                                            BlockerDashEffect.CreateEffect(null, CenterPoint,1);
                                        }
                                        else if (GameManager.Player1.CenterPoint.X > CenterPoint.X)
                                        {
                                            myDirection = Direction.Right;
                                            Velocity.X = 1;
                                            Velocity.Y = 0;
                                            BlockerDashEffect.CreateEffect(null, CenterPoint,3);
                                        }
                                    }
                                    else
                                    {
                                        if (GameManager.Player1.CenterPoint.Y < CenterPoint.Y)
                                        {
                                            myDirection = Direction.Up;
                                            Velocity.X = 0;
                                            Velocity.Y = -1;
                                            BlockerDashEffect.CreateEffect(null, CenterPoint,2);
                                        }
                                        else if (GameManager.Player1.CenterPoint.Y > CenterPoint.Y)
                                        {
                                            myDirection = Direction.Down;
                                            Velocity.X = 0;
                                            Velocity.Y = 1;
                                            BlockerDashEffect.CreateEffect(null, CenterPoint,0);
                                        }
                                    }
                                    // Resetting makes the next dash wait a full chargeTime again.
                                    stateTimer = 0;
                                }
                                break;
                            default:
                                break;
                        }//end of LineOfSight
                        
                        break;
                    case EnemySearchState.CaughtPlayer:
                        // Setup runs while lockedIn is None: stop, snap to the node under the
                        // centre, and record the player position and direction to hold against.
                        if (lockedIn == Direction.None)
                        {
                            Velocity.X = Velocity.Y = 0;
                            Speed = 1;
                            centerNode = GameManager.navigationMesh.GetNodeAtPosition(CenterPoint);
                            if (centerNode != null)
                            {
                                // Places the top-left corner 16 pixels up and left of the node's
                                // position, keeping the old position if no node is found.
                                Position.X = centerNode.myPosition.X - 16;
                                Position.Y = centerNode.myPosition.Y - 16;
                            }
                            CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
                            prevPlayerPos = GameManager.Player1.Position;
                            // LineOfSight writes the player's direction into lockedIn through its
                            // out parameter.
                            LineOfSight(GameManager.Player1.CenterPoint, out lockedIn);
                            LockOnCenterNode();
                        }
                        
                        bool stateChange = false;
                        // Only movement across the locked line counts; for example locked Right
                        // with player Y moving from 100 to 140 gives 40 > 32 and releases, while
                        // moving along X never does.
                        switch (lockedIn)
                        {
                            case Direction.Right:
                            case Direction.Left:
                                if(Math.Abs(GameManager.Player1.Position.Y - prevPlayerPos.Y) > 32)
                                {
                                    stateChange = true;
                                }
                                break;
                            case Direction.Up:
                            case Direction.Down:
                                if(Math.Abs(GameManager.Player1.Position.X - prevPlayerPos.X) > 32)
                                {
                                    stateChange = true;
                                }
                                break;
                        }
                        if (stateChange)
                        {
                            lockedIn = Direction.None;
                            state = EnemySearchState.Idle;
                            Speed = 1;
                            // On release the blocker turns to face the opposite way before moving
                            // again.
                            if (myDirection == Direction.Left)
                            {
                                myDirection = Direction.Right;
                            }
                            else if (myDirection == Direction.Right)
                            {
                                myDirection = Direction.Left; 
                            }
                            else if (myDirection == Direction.Up)
                            {
                                myDirection = Direction.Down;
                            }
                            else if (myDirection == Direction.Down)
                            {
                                myDirection = Direction.Up; 
                            }
                            // Velocity must be rebuilt from the reversed facing, since capture set
                            // it to zero.
                            SetVelocity();
                            LockOnCenterNode();
                        }
                        break;
                    default:
                        break;
                }//end of switch
            }//end of bAwake if
            // Animation advances whether or not the blocker is awake.
            myAnimations.Update(gametime);
        }//end of Update

        public override void Draw(SpriteBatch SB, float alpha)
        {
            base.Draw(SB, alpha);
        }

        public override void Enable(bool enabled)
        {
            // Enabling wakes the blocker; DebugColor only records the current state, black when
            // awake and dark green when asleep.
            bAwake = enabled;
            if (enabled)
            {
                DebugColor = Color.Black;
            }
            else
            {
                DebugColor = Color.DarkGreen;
            }
            base.Enable(enabled);
        }

        /// <summary>
        /// Returns true on every path; the player case only re-centres the blocker on its node, and
        /// any other collider makes it step back and turn.
        /// </summary>
        public override bool CollisionReaction(Actor collidingActor)
        {
            if (collidingActor == GameManager.Player1)
            {
                if (collidingActor.IsCollidable(this))
                {
                    LockOnCenterNode();
                }
            }
            else
            {
                if (collidingActor.IsCollidable(this))
                {
                    // Undoes this frame's step using the same Speed and TimeModifier as the move
                    // in Update, so the blocker ends where it started the frame.
                    Position -= Velocity * (Speed * GameManager.TimeModifier);
                    CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
                    // If all four neighbours are blocked, no turn can help, so the blocker stays
                    // put without changing direction or speed.
                    if (GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision
                        && GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                    {
                        return true;
                    }
                    else
                    {
                        Speed = 1;
                        // Turns clockwise one step, Up to Right to Down to Left, and drops out of
                        // any dash by setting Speed to 1.
                        switch (myDirection)
                        {
                            case Direction.Up:
                                myDirection = Direction.Right;
                                break;
                            case Direction.Right:
                                myDirection = Direction.Down;
                                break;
                            case Direction.Down:
                                myDirection = Direction.Left;
                                break;
                            case Direction.Left:
                                myDirection = Direction.Up;
                                break;
                            default:
                                break;
                        }
                        // The node lock comes before SetVelocity so the new heading starts from a
                        // grid-aligned position.
                        LockOnCenterNode();
                        SetVelocity();
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Maps the facing to a unit velocity; Direction.None leaves the velocity unchanged.
        /// </summary>
        private void SetVelocity()
        {
            switch (myDirection)
            {
                case Direction.Right:
                    Velocity.X = 1;
                    Velocity.Y = 0;
                    break;
                case Direction.Down:
                    Velocity.X = 0;
                    Velocity.Y = 1;
                    break;
                case Direction.Left:
                    Velocity.X = -1;
                    Velocity.Y = 0;
                    break;
                case Direction.Up:
                    Velocity.X = 0;
                    Velocity.Y = -1;
                    break;
                default:
                    break;
            }
        }
    }
}
