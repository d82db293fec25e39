/*
 * Holds the position, movement, collision, draw-depth and save state of one object on the current
 * tile map. CollisionRect is rebuilt from Position after each change, and a blocked step is undone
 * and snapped onto the navigation-mesh node under CenterPoint. Update scales movement by Speed
 * alone and halts each axis on half-tile lines, while Move also scales by
 * GameManager.TimeModifier. SetVelocity only turns on half-tile lines, and a list of BaseSaveState
 * snapshots backs Save, Load and ResetSaves.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class Actor
    {
        public Vector2 Position;
        private Vector2 prevPosition;
        public Vector2 Velocity;
        /// <summary>
        /// Update and Move copy Velocity here only while it is non-zero, so it keeps the last
        /// direction after the actor stops.
        /// </summary>
        private Vector2 prevVelocity;
        public float Speed;
        public float LayerDepth;
        /// <summary>
        /// Returned by LayerDepthLocked; a value of exactly 0 makes GetLayerDepth keep LayerDepth
        /// as it is.
        /// </summary>
        public float LayerDepthPriority;

        public bool bIsActive;
        public bool bIsVisible;
        public bool bIsCollidable;
        public bool bIsSeeThrough;
        public Rectangle CollisionRect;
        public int width;
        public int height;

        public string name;

        public Node_W centerNode;//node that the Actor's CenterPoint is on!
        public CH_Type type;

        public Color DebugColor;

        //array or events (saves) that will keep track of paths
        private List<BaseSaveState> s_SaveStates;

        /// <summary>
        /// Width and height are ints, so the halves truncate: width 33 gives an X offset of 16.
        /// </summary>
        public Vector2 CenterPoint
        {
            get { return new Vector2(Position.X + width / 2, Position.Y + height / 2); }
        }

        /// <summary>
        /// When a navigation mesh exists the actor registers its tile with it, and the first
        /// snapshot is stored so Load works before any Save.
        /// </summary>
        public Actor(Vector2 position, int width, int height, string name, Color color)
        {
            prevPosition = Position = position;
            prevVelocity = Velocity = new Vector2(0, 0);
            Speed = 2.0f;
            this.width = width;
            this.height = height;
            this.name = name;
            this.DebugColor = color;
            LayerDepth = 0.7f;
            LayerDepthPriority = 0.9f;

            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            bIsVisible = this.bIsActive = this.bIsCollidable = true;
            bIsSeeThrough = false;
            if (GameManager.navigationMesh != null)
            {
                GameManager.navigationMesh.OccupyTile(this);
            }

            //create the savestate list
            s_SaveStates = new List<BaseSaveState>();
            BaseSaveState baseSave = new BaseSaveState(Position, Velocity, Speed, bIsActive, bIsVisible, bIsCollidable,
                bIsSeeThrough, CollisionRect);
            s_SaveStates.Add(baseSave);
        }

        /// <summary>
        /// Sets only bIsActive, so bIsVisible, bIsCollidable and bIsSeeThrough stay false,
        /// LayerDepthPriority stays 0 (GetLayerDepth then does nothing), Speed is 1 instead of 2,
        /// and no tile is registered with the navigation mesh.
        /// </summary>
        public Actor(Vector2 position, int width, int height, string name)
        {
            prevPosition = Position = position;
            prevVelocity = Velocity = new Vector2(0, 0);
            Speed = 1.0f;
            this.width = width;
            this.height = height;
            this.name = name;
            this.DebugColor = Color.Red;
            LayerDepth = 0.7f;

            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            this.bIsActive = true;

            //create the savestate list
            s_SaveStates = new List<BaseSaveState>();
            BaseSaveState baseSave = new BaseSaveState(Position, Velocity, Speed, bIsActive, bIsVisible, bIsCollidable,
                bIsSeeThrough, CollisionRect);
            s_SaveStates.Add(baseSave);
        }

        public virtual bool IsCollidable(Actor toCheck)
        {
            return bIsCollidable;
        }

        public virtual void Update(GameTime gametime)
        {
            // Scaled by Speed only, with no GameManager.TimeModifier, unlike Move.
            this.Position += (this.Velocity * Speed);
            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            GameManager.ObjectManager.CheckCollision(this);

            // Resolved by this actor's own CollisionReaction, which undoes the step and snaps to
            // the node under CenterPoint.
            if (CheckTileCollision())
            {
                CollisionReaction(this);
            }

            if (Velocity.X != 0 || Velocity.Y != 0)
            {
                prevVelocity = Velocity;
            }

            // Stops an axis when the center lands on a half-tile line: with TileSize 32, center X
            // 48 gives 48 % 16 = 0, so Velocity.X becomes 0; the remainder is truncated, so 48.5
            // also counts.
            if ((int)(CenterPoint.X % (GameManager.CurrentTileMap.TileSize / 2)) == 0 && Velocity.X != 0)
            {
                Velocity.X = 0;
            }

            if ((int)(CenterPoint.Y % (GameManager.CurrentTileMap.TileSize / 2)) == 0 && Velocity.Y != 0)
            {
                Velocity.Y = 0;
            }

            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            ConstrainToMap();

        }

        /// <summary>
        /// Draws Game1.sprSinglePixel at CollisionRect's top-left with a source rectangle of the
        /// rect's size, tinted by DebugColor with alpha scaled to a byte (0.5 gives 127), at
        /// LayerDepth + 0.1.
        /// </summary>
        public virtual void Draw(SpriteBatch SB, float alpha)
        {
            Color tempColor = DebugColor;
            tempColor.A = (byte)(255 * alpha);
            SB.Draw(Game1.sprSinglePixel,
                    Camera.GetScreenPosition (new Vector2(CollisionRect.Left, CollisionRect.Top)),
                    new Rectangle(0, 0, CollisionRect.Width, CollisionRect.Height),
                    tempColor,
                    0.0f,
                    Vector2.Zero,
                    1.0f,
                    SpriteEffects.None,
                    (LayerDepth + 0.1f));
        }

        public virtual void Load(string filename, Texture2D texture)
        {
        }

        public void ConstrainToMap()
        {
            // On X only one clamp runs, so an actor wider than the map ends flush right; on Y both
            // run and the top clamp wins for an actor taller than the map.
            if (this.Position.X + this.CollisionRect.Width > GameManager.CurrentTileMap.TileMapRect.Right)
            {
                this.Position.X = GameManager.CurrentTileMap.TileMapRect.Right - this.CollisionRect.Width;
            }
            else if (this.Position.X < GameManager.CurrentTileMap.TileMapRect.Left)
            {
                this.Position.X = GameManager.CurrentTileMap.TileMapRect.Left;
            }

            if (this.Position.Y + this.CollisionRect.Height > GameManager.CurrentTileMap.TileMapRect.Bottom)
            {
                this.Position.Y = GameManager.CurrentTileMap.TileMapRect.Bottom - this.CollisionRect.Height;
            }

            if (this.Position.Y < GameManager.CurrentTileMap.TileMapRect.Top)
            {
                this.Position.Y = GameManager.CurrentTileMap.TileMapRect.Top;
            }
            UpdateCollisionRect();
        }

        //checks if the Actors rect is blocked by a tile!
        public bool CheckTileCollision()
        {
            // True when CollisionRect overlaps any non-walkable base-layer tile of the current
            // map.
            return GameManager.CurrentTileMap.GetCollision(CollisionRect);
        }

        public virtual void Kill()
        {
            bIsActive = false;
        }

        public virtual void LaserCollision(Direction CollisionDir, bool direct)
        {
        }

        //updates the collision rect of the actor!
        public void UpdateCollisionRect()
        {
            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);
        }

        //calculates LayerDepth based on Y position
        public virtual void GetLayerDepth()
        {
            //no need to do anything
            if (LayerDepthLocked () == 0)
            {
                // A LayerDepthLocked value of exactly 0 means the depth is fixed.
                return;
            }

            //math!
            int indexPosY = (int)(CenterPoint.Y / (GameManager.CurrentTileMap.TileSize / 2));

            // Depth from the center's half-tile row: TileSize 32, map height 320 and center Y 100
            // give row 6, maxVal 20 and LayerDepth 6 / 20 * 0.5 = 0.15, on the same 0 to 0.5 scale
            // TileMap.Draw uses for tiles.
            int maxVal = GameManager.CurrentTileMap.TileMapHeight / GameManager.CurrentTileMap.TileSize;
            maxVal *= 2;
            float colorMagnitude = (float)indexPosY / (float)maxVal;
            colorMagnitude = colorMagnitude * 0.5f;
            LayerDepth = colorMagnitude;
        }

        //creates a value that you give while the depth shouldnt be changed
        public virtual float LayerDepthLocked()
        {
            return LayerDepthPriority;
        }

        /// <summary>
        /// Undoes one step of Velocity * Speed, snaps to the navigation node under CenterPoint and
        /// reports true; overrides can add their own reactions.
        /// </summary>
        public virtual bool CollisionReaction(Actor collidingActor)
        {
            //we bounce backwards automatically
            Position -= (Velocity * Speed);

            //set back to node.., only works for MOVING actors
            centerNode = GameManager.navigationMesh.GetNodeAtPosition(CenterPoint);
            // With no node the actor keeps only the undone step; otherwise Position goes 16 units
            // up and left of the node's position.
            if (centerNode != null)
            {
                Position.X = centerNode.myPosition.X - 16;
                Position.Y = centerNode.myPosition.Y - 16;
            }

            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            return true; //by default we just get bounced backwards!
        }

        public void SetNode(Node_W newNode)
        {
            centerNode = newNode;
        }

        //Moves the actor in the desired direction.
        public void MoveInDirection(Direction dir)
        {
            // we have an UP Down Left Right
            SetVelocity(dir);
            // If SetVelocity refused the turn because the actor is off a half-tile line, Move
            // continues with the old Velocity.
            Move();
        }

        //Makes sure we go in the direction we were set to go!
        public virtual void Move()
        {
            // The undo below uses the same Speed * TimeModifier product, so a blocked move returns
            // exactly to its start.
            Position += Velocity * (Speed * GameManager.TimeModifier);
            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);

            //we want to update which way we are moving after we have moved a tiny bit
            if (Velocity.X != 0 || Velocity.Y != 0)
            {
                prevVelocity = Velocity;
            }

            //now we handle collision, if there IS collision, we will have to move AWAY from our desired
            // grid node to occupy a different one! so that we can resume walking!
            if (GameManager.ObjectManager.CheckCollision(this) || CheckTileCollision())
            {
                // The || short-circuits, so the tile check is skipped when
                // ObjectManager.CheckCollision already reports a hit; either way the step is
                // undone and the actor snapped to its node.
                Position -= (Velocity * (Speed * GameManager.TimeModifier));

                LockOnCenterNode();
            }

            CollisionRect = new Rectangle((int)(Position.X), (int)(Position.Y), width, height);
        }

        //sets position to the center of the tile that the CenterNode is on
        public void LockOnCenterNode()
        {
            // If GetNodeAtPosition gives null, Position is unchanged but centerNode becomes null.
            centerNode = GameManager.navigationMesh.GetNodeAtPosition(CenterPoint);
            if (centerNode != null)
            {
                Position.X = centerNode.myPosition.X - 16;
                Position.Y = centerNode.myPosition.Y - 16;
            }
        }

        //Functions for Save/Load saving mechanic
        public virtual void Save()
        {
            // Appends the current state, then drops the oldest once the count reaches
            // GameHelper.numSaves: with numSaves 3, a third snapshot triggers removal of index 0,
            // leaving two. Every path adds before removing, so the list is never empty.
            BaseSaveState baseSave = new BaseSaveState(Position, Velocity, Speed, bIsActive, bIsVisible, bIsCollidable,
                bIsSeeThrough, CollisionRect);
            s_SaveStates.Add(baseSave);

            if (s_SaveStates.Count >= GameHelper.numSaves)
            {
                s_SaveStates.RemoveAt(0);
            }
        }

        public virtual void Load()
        {
            // Restores index 0, the oldest retained snapshot, and leaves the list unchanged, so
            // repeated Loads give the same state; centerNode, LayerDepth, width and height are not
            // part of it.
            Position = s_SaveStates[0].s_Position;
            Velocity = s_SaveStates[0].s_Velocity;
            Speed = s_SaveStates[0].s_Speed;
            bIsActive = s_SaveStates[0].s_bIsActive;
            bIsVisible = s_SaveStates[0].s_bIsVisible;
            bIsCollidable = s_SaveStates[0].s_bIsCollidable;
            bIsSeeThrough = s_SaveStates[0].s_bIsSeeThrough;
            CollisionRect = s_SaveStates[0].s_CollisionRect;
        }

        public virtual void ResetSaves()
        {
            s_SaveStates.Clear();

            BaseSaveState baseSave = new BaseSaveState(Position, Velocity, Speed, bIsActive, bIsVisible, bIsCollidable,
                bIsSeeThrough, CollisionRect);
            s_SaveStates.Add(baseSave);
        }

        //sets the velocity of the actor based on the direction. called from MoveInDirection
        //Only works when on a node!
        public void SetVelocity(Direction dir)
        {
            // Turns are gated on the truncated top-left Position, not CenterPoint; with TileSize
            // 32 the offset is 16.
            int modPosX = (int)(Position.X);
            int modPosY = (int)(Position.Y);

            int offset = GameManager.CurrentTileMap.TileSize / 2;

            //Where are we supposed to be heading!?
            switch (dir)
            {
                case Direction.Right:
                    // Horizontal moves need Y on a 16-pixel line: Y 48 passes (48 % 16 = 0), Y 50
                    // fails and Velocity stays as it was.
                    if (modPosY % offset == 0)
                    {
                        // Turning out of vertical motion first snaps to the node under CenterPoint
                        // so the new row is aligned.
                        if (Velocity.Y != 0)
                        {
                            LockOnCenterNode();
                        }
                        Velocity.X = 1; Velocity.Y = 0;
                    }
                    break;

                case Direction.Down:
                    if (modPosX % offset == 0)
                    {
                        if (Velocity.X != 0)
                        {
                            LockOnCenterNode();
                        }
                        Velocity.X = 0; Velocity.Y = 1;
                    }
                    break;

                case Direction.Left:
                    if (modPosY % offset == 0)
                    {
                        if (Velocity.Y != 0)
                        {
                            LockOnCenterNode();
                        }
                        Velocity.X = -1; Velocity.Y = 0;
                    }
                    break;

                case Direction.Up:
                    if (modPosX % offset == 0)
                    {
                        if (Velocity.X != 0)
                        {
                            LockOnCenterNode();
                        }
                        Velocity.X = 0; Velocity.Y = -1;
                    }
                    break;
            }
        }
    }
}
