/*
 * Models a pushable two-faced mirror that turns a laser 90 degrees. The constructor's direction
 * code picks the two faces, and a laser arriving on one face is re-emitted from the other.
 * LaserCollision selects the outgoing face and calls TraceLaser, which ray-casts along it, sizes
 * the beam rectangle to the first thing hit and passes the laser on to that actor. Update keeps
 * retracing while laserHit is set, and DrawLasers draws the beam in an additive pass, clearing
 * laserHit during play so a beam lasts only while something keeps hitting the mirror. Players push
 * the mirror along an axis through CollisionReaction, and it snaps to the grid when it stops.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class CH_CrystalMirror : CH_Object
    {
        /// <summary>
        /// Index into facingDir, collideDir and offset of the face the beam leaves from.
        /// </summary>
        private int collisionIndex;
        /// <summary>
        /// Directions of the two mirror faces; a laser arriving on one face leaves from the other.
        /// </summary>
        private Direction[] facingDir;
        /// <summary>
        /// Opposite of each facing, passed to the next actor hit so it knows the side the laser
        /// came from.
        /// </summary>
        public Direction[] collideDir;
        /// <summary>
        /// Shift from the centre to the ray origin for each face, one width or height along that
        /// face's direction, so the ray does not start inside the mirror.
        /// </summary>
        private Vector2[] offset;

        /// <summary>
        /// Set by LaserCollision and cleared in DrawLasers during play, so the beam persists only
        /// while an incoming laser keeps setting it.
        /// </summary>
        private bool laserHit;
        /// <summary>
        /// Beam rectangle in world coordinates, rebuilt by TraceLaser and drawn by DrawLasers.
        /// </summary>
        private Rectangle myLaser;

        /// <summary>
        /// True for the two up-facing direction codes; read by another mirror's TraceLaser.
        /// </summary>
        public bool faceUp;
        /// <summary>
        /// Reset each DrawLasers call and set by TraceLaser from the mirror hit, or to true when
        /// the beam goes down.
        /// </summary>
        private bool collisionFaceUp;
        private LaserImpactEffect laserImpact;

        /// <summary>
        /// Marks that the mirror has moved, so it snaps to a node once when its velocity returns to
        /// zero.
        /// </summary>
        private bool bHasSaved;

        public CH_CrystalMirror(AnimSet animations, Vector2 position, int width, int height, string name, Color color, int direction)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.CrystalMirror;
            collisionIndex = 0;
            laserHit = false;
            faceUp = false;
            collisionFaceUp = false;
            bHasSaved = false;
            facingDir = new Direction[2];
            collideDir = new Direction[2];
            offset = new Vector2[2];
            // Codes 0 to 3 pick Left/Up, Right/Up, Left/Down and Right/Down; any other code leaves
            // the faces at their default values and no animation is set.
            switch (direction)
            {
                case 0:
                    facingDir[0] = Direction.Left;
                    collideDir[0] = Direction.Right;
                    facingDir[1] = Direction.Up;
                    collideDir[1] = Direction.Down;
                    offset[0].X = -this.width;
                    offset[1].Y = -this.height;
                    // Starting beam is a map-wide strip 10 pixels thick from the centre;
                    // TraceLaser replaces it on the first hit.
                    myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 5, GameManager.CurrentTileMap.TileMapWidth, 10);
                    myAnimations.SetAnimation("NorthWest");
                    faceUp = true;
                    break;
                case 1:
                    facingDir[0] = Direction.Right;
                    collideDir[0] = Direction.Left;
                    facingDir[1] = Direction.Up;
                    collideDir[1] = Direction.Down;
                    offset[0].X = this.width;
                    offset[1].Y = -this.height;
                    myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 5, GameManager.CurrentTileMap.TileMapWidth, 10);
                    myAnimations.SetAnimation("NorthEast");
                    faceUp = true;
                    break;
                case 2:
                    facingDir[0] = Direction.Left;
                    collideDir[0] = Direction.Right;
                    facingDir[1] = Direction.Down;
                    collideDir[1] = Direction.Up;
                    offset[0].X = -this.width;
                    offset[1].Y = this.height;
                    myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y + 5, 10, GameManager.CurrentTileMap.TileMapHeight);
                    myAnimations.SetAnimation("SouthWest");
                    break;
                case 3:
                    facingDir[0] = Direction.Right;
                    collideDir[0] = Direction.Left;
                    facingDir[1] = Direction.Down;
                    collideDir[1] = Direction.Up;
                    offset[0].X = this.width;
                    offset[1].Y = this.height;
                    myLaser = new Rectangle((int)CenterPoint.X-5, (int)CenterPoint.Y, 10, GameManager.CurrentTileMap.TileMapHeight);
                    myAnimations.SetAnimation("SouthEast");
                    break;
                default:
                    break;
            }
            LayerDepthPriority = 1.0f;
            Speed = 2.0f;
        }

        public override void Update(GameTime gametime)
        {
            // Retrace every frame while lit, so the beam follows moves of the mirror or of what it
            // hits.
            if (laserHit)
            {
                TraceLaser();
            }

            // The first frame with zero velocity after moving snaps the mirror to its node and
            // clears the flag.
            if (Velocity.X == 0 && Velocity.Y == 0 && bHasSaved)
            {
                LockOnCenterNode();
                bHasSaved = false;
            }
            else
            {
                // Base movement runs only while there is a velocity, so a stationary mirror skips
                // base.Update.
                if (Velocity.X != 0 || Velocity.Y != 0)
                {
                    if (!bHasSaved)
                    {
                        bHasSaved = true;
                    }
                    base.Update(gametime);
                }
            }
        }

        /// <summary>
        /// Left empty because the mirror is drawn through DrawDirMirror and its beam through
        /// DrawLasers.
        /// </summary>
        public override void Draw(SpriteBatch SB, float alpha)
        {
        }

        public void DrawDirMirror(SpriteBatch SB, float alpha, Direction dir)
        {
            Color col = Color.White;
            col.A = (byte)(255 * alpha);
            // Draws only when the second face matches dir, letting the caller draw up-facing and
            // down-facing mirrors in separate passes.
            if (facingDir[1] == dir)
            {
                base.Draw(SB, alpha);
            }
        }

        public void DrawLasers(SpriteBatch SB, float alpha)
        {
            Color col = Color.White;
            col.A = (byte)(255 * alpha);
                // The impact effect is created once, on first draw, at an off-screen position
                // until TraceLaser moves it.
                if (laserImpact == null)
                {
                    laserImpact = LaserImpactEffect.CreateEffect(null, new Vector2(-100, 100));
                }
            laserImpact.Visible = laserHit;
            // The impact stays hidden during death, restart and level start, even if laserHit is
            // set.
            if (GameManager.GameState == GameState.PlayerDeath || GameManager.GameState == GameState.RestartLevel || GameManager.GameState == GameState.BeginLevel)
            {
                laserImpact.Visible = false;
            }
                collisionFaceUp = false;
            // The beam is drawn only while lit and still touching the mirror, which holds while it
            // starts at the mirror's centre.
            if (laserHit && myLaser.Intersects(CollisionRect))
            {
                // Source rectangles in the beam sprite: the left 32x32 cell for a horizontal beam,
                // the next cell for a vertical one where height exceeds width.
                Rectangle laserRect = new Rectangle(0, 0, 32, 32);
                if (myLaser.Height > myLaser.Width)
                {
                    laserRect = new Rectangle(32, 0, 32, 32);
                }
                // The batch is ended and restarted in additive immediate mode just for the beam,
                // then restarted in alpha-blend immediate mode for drawing that follows.
                SB.End();
                SB.Begin(SpriteSortMode.Immediate,BlendState.Additive,SamplerState.AnisotropicClamp,DepthStencilState.None,RasterizerState.CullNone);
                // Up-facing mirrors draw the beam slightly in front of their layer depth value and
                // down-facing ones slightly behind, by 0.001 each way.
                if ((facingDir[0] == Direction.Left && facingDir[1] == Direction.Up)
                    || (facingDir[0] == Direction.Right && facingDir[1] == Direction.Up))
                {
                    SB.Draw(Game1.sprLaserBeam, myLaser, laserRect, col,
                   0, Vector2.Zero, SpriteEffects.None, LayerDepth - 0.001f);
                }
                else
                {
                    SB.Draw(Game1.sprLaserBeam,myLaser,laserRect,col,
                    0,Vector2.Zero,SpriteEffects.None,LayerDepth + 0.001f);
                }
                SB.End();
                SB.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend);
                // Clearing only during play keeps a beam visible while the game is in any other
                // state.
                if (GameManager.GameState == GameState.Playing)
                {
                    laserHit = false;
                }
            }
        }

        public int GetOffset(Direction dir)
        {
            int modifier = 0;
            switch (dir)
            {
                case Direction.Up:
                    break;
                case Direction.Right:
                    break;
                case Direction.Down:
                    break;
                case Direction.Left:
                    break;
                default:
                    break;
            }
            return modifier;
        }

        /// <summary>
        /// Non-player actors get the base reaction when they treat the mirror as collidable; a
        /// player only pushes, and true is returned in all cases.
        /// </summary>
        public override bool CollisionReaction(Actor collidingActor)
        {
            if (collidingActor.type != CH_Type.Player)
            {
                if(collidingActor.IsCollidable(this))
                {
                    return base.CollisionReaction(collidingActor);
                }
            }
            else
            {
                // A push needs the player exactly aligned on one axis; the mirror moves away from
                // the player, for example a player below moves it up, unless the navigation mesh
                // reports that side blocked.
                if (collidingActor.CollisionRect.Center.X == CollisionRect.Center.X)
                {
                    if (collidingActor.CollisionRect.Center.Y > CollisionRect.Center.Y)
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
                else if (collidingActor.CollisionRect.Center.Y == CollisionRect.Center.Y)
                {
                    if (collidingActor.CollisionRect.Center.X > CollisionRect.Center.X)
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
            return true;
        }

        /// <summary>
        /// A moving mirror lets the player pass through, so a push cannot also block the pusher.
        /// </summary>
        public override bool IsCollidable(Actor toCheck)
        {
            bool canCollide = true;
            if (toCheck == GameManager.Player1)
            {
                if (Velocity.X != 0 || Velocity.Y != 0)
                {
                    canCollide=false;
                }
            }
            return canCollide;
        }

        /// <summary>
        /// Only direct hits count; the arriving side selects the other face as the outgoing one,
        /// for example a laser arriving on facingDir[0] leaves along facingDir[1].
        /// </summary>
        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
            if (direct)
            {
                if (CollisionDir == facingDir[0])
                {
                    laserHit = true;
                    collisionIndex = 1;
                    TraceLaser();
                }
                if (CollisionDir == facingDir[1])
                {
                    laserHit = true;
                    collisionIndex = 0;
                    TraceLaser();
                }
            }
        }

        private void TraceLaser()
        {
            CollisionInfo_W ci = null;
            // Actors added here are skipped on the next cast of the loop.
            List<Actor> ignoreList = new List<Actor>();
            while (true)
            {
                // The ray starts one face length from the centre along the outgoing face.
                ci = GameManager.navigationMesh.RayCastCollision(CenterPoint + offset[collisionIndex], facingDir[collisionIndex], false, ignoreList);
                if (ci.CollidedWith != null)
                {
                    // A player whose centre shares neither coordinate with the mirror's is skipped
                    // and the ray cast again; the loop ends at an aligned actor, a non-player, or
                    // a hit with no actor.
                    if (ci.CollidedWith.CenterPoint.X != CenterPoint.X && ci.CollidedWith.CenterPoint.Y != CenterPoint.Y)
                    {
                        if (ci.CollidedWith.type == CH_Type.Player)
                        {
                            ignoreList.Add(ci.CollidedWith);
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                else
                {
                    break;
                }
            }

            // Without a collision the beam rectangle keeps its previous size.
            if (ci.Collision)
            {
                // oneUp adds or removes 16 pixels of beam for actors other than mirrors, wall
                // switches, defenders and movable blocks; it is false for those and for hits with
                // only a node.
                bool oneUp=true;
                if (ci.CollidedWith != null)
                {
                    if (ci.CollidedWith.type == CH_Type.CrystalMirror
                    || ci.CollidedWith.type == CH_Type.WallSwitch
                    || ci.CollidedWith.type == CH_Type.CrystalDefender || ci.CollidedWith.type == CH_Type.MovableBlock)
                    {
                        oneUp = false;
                    }
                }
                else

                    oneUp = false;
                // This local hides the offset field for the rest of the block.
                int offset = 16;
                switch (facingDir[collisionIndex])
                {
                    case Direction.Left:
                        if (ci.NodeCollided != null)
                        {
                            // Width is the gap to the hit plus any 16-pixel extra, then X moves
                            // left by that width; for example centre X 200 and a mirror at X 104
                            // give width 96 and X 104.
                            myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y, ci.CollidedWith != null ? 
                                -(int)(ci.CollidedWith.CenterPoint.X - CenterPoint.X) + (oneUp ? offset:0) : -(int)(ci.NodeCollided.myPosition.X - CenterPoint.X)+offset, 10);
                            myLaser.X-=myLaser.Width;
                        }
                        else
                            myLaser = new Rectangle((int)CenterPoint.X-16, (int)CenterPoint.Y, 16, 10);
                        break;
                    case Direction.Right:
                        if (ci.NodeCollided != null)
                            myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y, ci.CollidedWith != null ? 
                                (int)(ci.CollidedWith.CenterPoint.X - CenterPoint.X) - (oneUp ? offset : 0) : (int)(ci.NodeCollided.myPosition.X - CenterPoint.X)+offset, 10);
                        else
                            myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y, 16, 10); 
                        break;
                    case Direction.Up:
                        if (ci.NodeCollided != null)
                        {
                            // Same scheme as Left on the Y axis: height from the gap to the hit,
                            // then Y moves up by that height.
                            myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y, 10, ci.CollidedWith != null ?
                                -(int)(ci.CollidedWith.CenterPoint.Y - CenterPoint.Y) + (oneUp ? offset : 0) : -(int)(ci.NodeCollided.myPosition.Y - CenterPoint.Y)+offset);
                            myLaser.Y-=myLaser.Height;
                        }
                        else
                            myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 16, 10, 16);
                        break;
                    case Direction.Down:
                        if (ci.NodeCollided != null)
                            myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y, 10, ci.CollidedWith != null ? 
                                (int)(ci.CollidedWith.CenterPoint.Y - CenterPoint.Y) - (oneUp ? offset : 0) : (int)(ci.NodeCollided.myPosition.Y - CenterPoint.Y) + offset);
                        else
                            myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y, 10, 16); 
                        break;
                    default:
                        break;
                }
                if (ci.CollidedWith != null)
                {
                    // Passes the laser on with the opposite direction, marked direct only when the
                    // target's centre shares an X or Y with this mirror's.
                    ci.CollidedWith.LaserCollision(collideDir[collisionIndex], 
                        (ci.CollidedWith.CenterPoint.X == CenterPoint.X 
                            || ci.CollidedWith.CenterPoint.Y == CenterPoint.Y));
                    CH_CrystalMirror crystalMirror = ci.CollidedWith as CH_CrystalMirror;
                    if (crystalMirror != null)
                    {
                        collisionFaceUp = crystalMirror.faceUp;
                    }
                    // A downward beam always sets collisionFaceUp, overriding the value copied
                    // from a hit mirror.
                    if (facingDir[collisionIndex] == Direction.Down)
                    {
                        collisionFaceUp = true;
                    }
                }
            }

            // The impact marker sits at the far end of the beam on the beam's axis.
            if (laserImpact != null)
            {
                switch (facingDir[collisionIndex])
                {
                    case Direction.Left:
                        laserImpact.Pos = new Vector2(myLaser.Left,CenterPoint.Y);
                        break;
                    case Direction.Right:
                        laserImpact.Pos = new Vector2(myLaser.Right,CenterPoint.Y);
                        break;
                    case Direction.Down:
                        laserImpact.Pos = new Vector2(CenterPoint.X,myLaser.Bottom);
                        break;
                    case Direction.Up:
                        laserImpact.Pos = new Vector2(CenterPoint.X,myLaser.Top);
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
