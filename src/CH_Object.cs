/*
 * Extends Actor with an animation set and enabled, awake and base-visible flags for objects placed
 * in a level. Update advances the animation before running Actor movement, and Draw shows the
 * animation at CenterPoint instead of the debug rectangle. Save, Load and ResetSaves each handle
 * this class's own snapshot list first, then call the animation set's versions and then Actor's.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;


namespace Crystal_Hunters
{
    //Supposed to be the base class for ALL objects in the LEVEL
    class CH_Object : Actor
    {
        //state specific
        protected bool bEnabled;
        public bool bBaseVisible;
        protected bool bAwake;

        protected AnimSet myAnimations;

        //for active objects, disable for passive
        public bool bUpdate;

        /// <summary>
        /// Follows the same rules as Actor's snapshot list: seeded in the constructor, trimmed at
        /// GameHelper.numSaves, read at index 0.
        /// </summary>
        private List<ObjectSaveState> mainObjectSaves;

        /// <summary>
        /// The seed snapshot records bEnabled as false, its default, since nothing sets it earlier.
        /// </summary>
        public CH_Object(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base (position, width, height, name, color)
        {
            bAwake = false;
            myAnimations = animations;
            centerNode = null; //for now

            bBaseVisible = true;
            bUpdate = true;

            mainObjectSaves = new List<ObjectSaveState>();
            mainObjectSaves.Add (new ObjectSaveState(bEnabled, bBaseVisible, bAwake));
        }

        public override void Update (GameTime gametime)
        {
            myAnimations.Update(gametime);
            base.Update(gametime);
        }

        public override void Draw (SpriteBatch SB, float alpha)
        {
            // White tint with alpha scaled to a byte; DebugColor plays no part here.
            Color tempcolor = Color.White;
            tempcolor.A = (byte)(255 * alpha);
            myAnimations.Draw(SB, CenterPoint, tempcolor, SpriteEffects.None, LayerDepth);
        }

        public virtual void Enable (bool enabled)
        {
            bEnabled = enabled;
        }

        public virtual bool IsEnabled ()
        {
            return bEnabled;
        }

        //return the correct type of check
        public virtual VisibleType LineOfSight(Vector2 testPosition, out Direction dir)
        {

            // First test: within 32 units of the rect horizontally or vertically (&& binds tighter
            // than ||) gives HalfVisible. Second test: strictly inside the rect's column or row
            // band casts rays from CenterPoint right, left, up and down, and the first that meets
            // GameManager.Player1 gives FullVisible and its direction.
            VisibleType seeStatus = VisibleType.NotVisible;
            dir = Direction.Down; //default to avoid error

            //are we within the rects of the item (half visible)
            if (testPosition.X < CollisionRect.Right + 32
                && testPosition.X > CollisionRect.Left - 32
                ||
                testPosition.Y > CollisionRect.Top - 32
                && testPosition.Y < CollisionRect.Bottom + 32)
            {
                //half visible!
                seeStatus = VisibleType.HalfVisible;
            }
            if (testPosition.X > CollisionRect.Left && testPosition.X < CollisionRect.Right
                ||
                testPosition.Y > CollisionRect.Top && testPosition.Y < CollisionRect.Bottom)
            {
                if (GameManager.navigationMesh.RayCastCollision(CenterPoint, Direction.Right).CollidedWith == GameManager.Player1)
                {
                    seeStatus = VisibleType.FullVisible;
                    dir = Direction.Right;
                }
                else
                    if (GameManager.navigationMesh.RayCastCollision(CenterPoint, Direction.Left).CollidedWith == GameManager.Player1)
                    {
                        seeStatus = VisibleType.FullVisible;
                        dir = Direction.Left;
                    }
                    else
                        if (GameManager.navigationMesh.RayCastCollision(CenterPoint, Direction.Up).CollidedWith == GameManager.Player1)
                        {
                            seeStatus = VisibleType.FullVisible;
                            dir = Direction.Up;
                        }
                        else
                            if (GameManager.navigationMesh.RayCastCollision(CenterPoint, Direction.Down).CollidedWith == GameManager.Player1)
                            {
                                seeStatus = VisibleType.FullVisible;
                                dir = Direction.Down;
                            }
                            else
                            {
                                // In a band but with no ray reaching the player, the result stays
                                // HalfVisible and dir keeps its Down default.
                                seeStatus = VisibleType.HalfVisible;
                            }
            }

            return seeStatus;

        }

        //used for funcitons that need to activate the object
        public virtual void WakeUp(bool awake)
        {
            //default nothing special
            bAwake = awake;           
        }

        //snaps the object to the center of the tile that it occupies
        public void LockToGrid()
        {
            // Only while stationary, moves Position to the top-left of the tile holding
            // CenterPoint: TileSize 32 and center (70, 40) give tile (2, 1), so Position becomes
            // (64, 32).
            if (this.Velocity.Y == 0 && this.Velocity.X == 0)
            {
                this.Position.Y = GameManager.CurrentTileMap.GetXY(GameManager.CurrentTileMap.GetIndex(CenterPoint)).Y * GameManager.CurrentTileMap.TileSize;
                this.Position.X = GameManager.CurrentTileMap.GetXY(GameManager.CurrentTileMap.GetIndex(CenterPoint)).X * GameManager.CurrentTileMap.TileSize;
            }
        }

        //saving/loading funcitons
        public override void Save()
        {
            // Same append-then-trim rule as Actor.Save, applied before the animation set and Actor
            // lists are saved.
            ObjectSaveState newSave = new ObjectSaveState(bEnabled, bBaseVisible, bAwake);
            mainObjectSaves.Add(newSave);

            if (mainObjectSaves.Count >= GameHelper.numSaves)
            {
                mainObjectSaves.RemoveAt(0);
            }

            myAnimations.Save();
            base.Save();
        }

        public override void Load()
        {
            // Reads the oldest retained object snapshot, like Actor.Load.
            bEnabled = mainObjectSaves[0].s_bEnabled;
            bBaseVisible = mainObjectSaves[0].s_bBaseVisible;
            bAwake = mainObjectSaves[0].s_bAwake;

            myAnimations.Load();
            base.Load();
        }

        public override void ResetSaves()
        {
            // Current flags become the only object snapshot, then the animation set and Actor
            // lists are reset.
            mainObjectSaves.Clear();
            mainObjectSaves.Add(new ObjectSaveState(bEnabled, bBaseVisible, bAwake));

            myAnimations.ResetSaves();
            base.ResetSaves();
        }

    }
}
