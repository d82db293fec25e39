/*
 * An enemy that stays idle until it is awake, either from the constructor flag or from Enable.
 * While awake it steps each update using a PathfindingBrain aimed at the first player, and falls
 * back to its own straight-line Move when the brain returns false. Move advances the position,
 * rebuilds CollisionRect and runs object and tile collision. CollisionReaction undoes a blocked
 * step and turns toward a free direction, so the sleeper works its way around obstacles. An awake
 * sleeper kills the player on contact, and any laser kills it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    internal class CH_Sleeper : CH_Object
    {
        private PathfindingBrain pathBrain;
        private Node myTarget;
        private Direction myDirection;
        private float stateTimer;

        public CH_Sleeper(AnimSet animations, Vector2 position, int width, int height, string name, Color color,
                            int awake) :
            base(animations, position, width, height, name, color)
        {
            type = CH_Type.Sleeper;
            pathBrain = new PathfindingBrain(this, GameManager.Player1);
            myTarget = null;
            // Only the value 1 starts it awake; any other number leaves it asleep.
            if (awake == 1)
            {
                bAwake = true;
            }
            else
            {
                bAwake = false;
            }
            stateTimer = 0;
            myDirection = Direction.Down;

            // The starting velocity points down to agree with myDirection.
            Velocity.X = 0;
            Velocity.Y = 1;

            Speed = 2.0f;
        }

        public override void Update(GameTime gametime)
        {
            if (bAwake)
            {
                // Move runs only when pathBrain.Update returns false, so each frame uses one
                // movement source or the other.
                if (!pathBrain.Update(gametime))
                {
                    Move();
                }

                stateTimer += (float)gametime.ElapsedGameTime.TotalSeconds;

                ConstrainToMap();

                // Vertical is tested first and horizontal second, so when both components are set
                // the horizontal animation wins: Velocity (1, -1) ends on Right. A zero velocity
                // keeps the last animation.
                if (Velocity.Y < 0)
                {
                    myAnimations.SetAnimation("Up");
                }
                else if (Velocity.Y > 0)
                {
                    myAnimations.SetAnimation("Down");
                }

                if (Velocity.X < 0)
                {
                    myAnimations.SetAnimation("Left");
                }
                else if (Velocity.X > 0)
                {
                    myAnimations.SetAnimation("Right");
                }
            }
            else
            {
                myAnimations.SetAnimation("Idle Down");
            }

            // Animations advance even while asleep, which keeps Idle Down playing.
            myAnimations.Update(gametime);
        }

        public override void Move()
        {
            // Step length is Speed times the global time modifier per update. With Velocity (0,
            // 1), Speed 2 and a modifier of 1, the sleeper moves 2 units down.
            Position += Velocity * (Speed * GameManager.TimeModifier);

            // CollisionRect is rebuilt before the object check so that collisions are tested at
            // the new position.
            CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
            GameManager.ObjectManager.CheckCollision(this);
            if (CheckTileCollision())
            {
                // A tile hit calls CollisionReaction with the sleeper itself, which takes the
                // step-back and turn path when IsCollidable on itself returns true.
                CollisionReaction(this);
            }

            // Rebuilt again because CollisionReaction may have moved Position back.
            CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            base.Draw(SB, alpha);
        }

        public override void Enable(bool enabled)
        {
            // This flag gates movement in Update and the kill in CollisionReaction; the debug
            // color only marks the state.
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

        public override bool CollisionReaction(Actor collidingActor)
        {
            // If we are awake and colliding with the player, kill the player
            if (collidingActor == GameManager.Player1 && bAwake)
            {
                GameManager.KillPlayer();
            }
            // Otherwise if I can collide with the object...
            else if (collidingActor.IsCollidable(this))
            {
                // Subtracts exactly the amount Move added, returning to the position before the
                // step. A sleeping sleeper touched by the player also lands here if the player
                // reports itself collidable.
                Position -= Velocity * (Speed * GameManager.TimeModifier);
                CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);

                // just in case we're blocked in on all sides
                if (GameManager.navigationMesh.CheckBlockIn(
                    this, Direction.Up).Collision &&
                    GameManager.navigationMesh.CheckBlockIn(
                    this, Direction.Down).Collision &&
                    GameManager.navigationMesh.CheckBlockIn(
                    this, Direction.Left).Collision &&
                    GameManager.navigationMesh.CheckBlockIn(
                    this, Direction.Right).Collision)
                    return true;

                // Each case tries a clockwise turn first, then a reversal, then a
                // counter-clockwise turn: heading Up it tries Right, then Down, then Left. If all
                // three are blocked, the direction stays unchanged. When all four sides were
                // blocked, the method has already returned true without touching direction or
                // velocity.
                switch (myDirection)
                {
                    case Direction.Up:
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                        {
                            myDirection = Direction.Right;
                        }
                        else
                            if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                            {
                                myDirection = Direction.Down;
                            }
                            else
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision)
                                {
                                    myDirection = Direction.Left;
                                }

                        break;
                    case Direction.Right:
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                        {
                            myDirection = Direction.Down;
                        }
                        else
                            if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision)
                            {
                                myDirection = Direction.Left;
                            }
                            else
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision)
                                {
                                    myDirection = Direction.Up;
                                }
                        break;
                    case Direction.Down:
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision)
                        {
                            myDirection = Direction.Left;
                        }
                        else
                            if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision)
                            {
                                myDirection = Direction.Up;
                            }
                            else
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                                {
                                    myDirection = Direction.Right;
                                }
                        break;
                    case Direction.Left:
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision)
                        {
                            myDirection = Direction.Up;
                        }
                        else
                            if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                            {
                                myDirection = Direction.Right;
                            }
                            else
                                if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                                {
                                    myDirection = Direction.Down;
                                }
                        break;
                }

                SetVelocity(myDirection);
            }
            // Returns true for every collision, including the player kill and actors that are not
            // collidable.
            return true;
        }

        /// <summary>
        /// Picks whichever axis is farther from the target node, with ties going to the vertical
        /// axis. With the target at (100, 50) and the center at (40, 60), xDis 60 beats yDis 10, so
        /// the sleeper heads Right with Velocity (1, 0). A zero offset on the chosen axis leaves
        /// direction and velocity as they were. myTarget must be set before this runs.
        /// </summary>
        private void GoToTarget()
        {
            float xDis = System.Math.Abs(myTarget.myPosition.X - CenterPoint.X);
            float yDis = System.Math.Abs(myTarget.myPosition.Y - CenterPoint.Y);

            if (xDis > yDis)
            {
                if (myTarget.myPosition.X < CenterPoint.X)
                {
                    myDirection = Direction.Left;
                    Velocity.X = -1;
                    Velocity.Y = 0;
                }
                else if (myTarget.myPosition.X > CenterPoint.X)
                {
                    myDirection = Direction.Right;
                    Velocity.X = 1;
                    Velocity.Y = 0;
                }
            }
            else
            {
                if (myTarget.myPosition.Y < CenterPoint.Y)
                {
                    myDirection = Direction.Up;
                    Velocity.X = 0;
                    Velocity.Y = -1;
                }
                else if (myTarget.myPosition.Y > CenterPoint.Y)
                {
                    myDirection = Direction.Down;
                    Velocity.X = 0;
                    Velocity.Y = 1;
                }
            }
        }

        /// <summary>
        /// Ignores the direction and the direct flag: any laser hit plays the death sound and kills
        /// the sleeper.
        /// </summary>
        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
            Game1.audioManager.Play("Sound_Bank", "Laser_Death");
            Kill();
        }

        public override bool IsCollidable(Actor toCheck)
        {
            // An inactive sleeper blocks nothing.
            if (!bIsActive)
            {
                return false;
            }
            // While awake it does not block the player; other actors fall through to the base
            // rule.
            if (toCheck.type == CH_Type.Player && bAwake)
            {
                return false;
            }

            return base.IsCollidable(toCheck);
        }
    }
}
