/*
 * A block the player pushes one tile at a time. CollisionReaction sets a unit velocity away from
 * the player when the navigation mesh shows the way is clear. Update lets the base class move the
 * block while it has velocity, and snaps it onto a node centre once the velocity returns to zero.
 * bHasSaved records that a move is in progress, so the snap happens once per push.
 */
using Microsoft.Xna.Framework;

namespace Crystal_Hunters
{
    class CH_MovableBlock : CH_Object
    {
        /// <summary>
        /// Set while the block is moving, and cleared when it snaps to a node.
        /// </summary>
        bool bHasSaved;
        public CH_MovableBlock(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.MovableBlock;
            Speed = 2;
            bIsCollidable = true;
            bHasSaved = false;
        }
        public override void Update(GameTime gametime)
        {
            // On the first frame after a move ends, centre the block on its node and skip the base
            // update for that frame.
            if (Velocity.X == 0 && Velocity.Y == 0 && bHasSaved == true)
            {
                LockOnCenterNode();
                bHasSaved = false;
                return;
            }
            if (Velocity.X != 0 || Velocity.Y != 0)
            {
                if (!bHasSaved)
                {
                    bHasSaved = true;
                }
                base.Update(gametime);
            }
        }
        public override bool CollisionReaction(Actor collidingActor)
        {
            bool ret = true;
            // A push registers only when the player's centre lines up exactly with the block's on
            // one axis; offset or diagonal contact sets no velocity.
            if (collidingActor.type == CH_Type.Player)
            {
                if (collidingActor.CollisionRect.Center.X == this.CollisionRect.Center.X)
                {
                    // The player is below the block, so it moves up, but only if the mesh reports
                    // no blocker in that direction.
                    if (collidingActor.CollisionRect.Center.Y > this.CollisionRect.Center.Y)
                    {
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision)
                        {
                            Velocity.Y = -1;
                        }
                    }
                    else
                    {
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                        {
                            Velocity.Y = 1;
                        }
                    }
                }
                else if (collidingActor.CollisionRect.Center.Y == this.CollisionRect.Center.Y)
                {
                    // The player is to the right, so it moves left.
                    if (collidingActor.CollisionRect.Center.X > this.CollisionRect.Center.X)
                    {
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision)
                        {
                            Velocity.X = -1;
                        }
                    }
                    else
                    {
                        if (!GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                        {
                            Velocity.X = 1;
                        }
                    }
                }
            }
            else if (collidingActor.IsCollidable(this))
            {
                ret = base.CollisionReaction(collidingActor);
            }
            return ret;
        }
        /// <summary>
        /// The player cannot collide with the block while it is moving, so a block in motion never
        /// stops the player.
        /// </summary>
        public override bool IsCollidable(Actor toCheck)
        {
            bool ret = true;
            if (toCheck == GameManager.Player1)
            {
                if (Velocity.X != 0 || Velocity.Y != 0)
                {
                    ret = false;
                }
            }
            return ret;
        }
        public override void GetLayerDepth()
        {
            base.GetLayerDepth();
        }
    }
}
