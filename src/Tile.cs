/*
 * Holds one map tile: a tileset texture and one or more source rectangles used as animation
 * frames. Initialize resets it to a single non-walkable frame, and DefineAnimations or
 * AddAnimationFrame extend the frame list. Update steps frames on scaled game time and recomputes
 * the origin from each frame's size. Draw tints the current frame with the given alpha, centred on
 * the position.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
////////////////////////////////////////////////////
#endregion
namespace Crystal_Hunters
{
    /// <summary>
    /// Represents a tile in the game.
    /// </summary>
    class Tile
    {
        //TILE
        Texture2D TileSet;
        List<Rectangle> SourceRects;
        Vector2 centerPoint;            // The tile's center point
        int currentFrame;               // The normal tile's "living" animation
        int numFrames;                  // The number of frames it has
        float frameRate;                // The frame rate of the animations
        float currentFrameTime;         // Total time spent on the current frame
        bool walkable;                  // If the player can walk on it
        bool isValid;
        float layerDepth;
        public Color color;

        ////////////////////////////////////////////////////
        #region Properties
        public bool Walkable
        {
            get { return walkable; }
            set { walkable = value; }
        }
        
        public Vector2 Center
        {
            get { return centerPoint;  }
        }

        public bool IsValid
        {
            get { return isValid; }
            set { isValid = value; }
        }
        #endregion
        ////////////////////////////////////////////////////
        #region Constructors
        public Tile(Texture2D tileSet, Rectangle sourceRect, float layerDepth, Color color, bool valid)
        {
            isValid = valid;
            Initialize(tileSet, sourceRect, layerDepth, color);
        }
        #endregion
        ////////////////////////////////////////////////////
        #region Public Methods
        public void Initialize(Texture2D tileSet, Rectangle sourceRect, float layerDepth, Color color)
        {
            //TILE
            TileSet = tileSet;
            SourceRects = new List<Rectangle>();
            SourceRects.Add(sourceRect);
            this.layerDepth = layerDepth;
            // Integer division: a 33 px wide frame gives an origin x of 16.
            centerPoint = new Vector2(sourceRect.Width / 2, sourceRect.Height / 2);
            this.color = color;
            walkable = false;
            currentFrame = 0;
            numFrames = 1;
            frameRate = 1.0f;
            currentFrameTime = 0;
        }
        public void SetLayerDepth(float layerdepth)
        {
            layerDepth = layerdepth;
            // Negative depths clamp to 0; no upper limit is applied.
            if (layerDepth < 0)
                layerDepth = 0.0f;
        }
        /// <summary>
        /// The argument is frames per second, stored as seconds per frame: 10 gives 0.1 s. With 0,
        /// 1.0f/0 is infinity, so frames never advance. The list is copied, so later changes to the
        /// caller's list do not affect the tile.
        /// </summary>
        public void DefineAnimations(List<Rectangle> sourceRects, int frameRate)
        {
            currentFrame = 0;
            numFrames = sourceRects.Count;
            this.frameRate = 1.0f / frameRate;
            currentFrameTime = 0;

            SourceRects.Clear();
            for (int i = 0; i < sourceRects.Count; i++)
            {
                SourceRects.Add(sourceRects[i]);
            }
        }
        /// <summary>
        /// Appends without resetting the current frame or its timer, keeping numFrames equal to the
        /// list size.
        /// </summary>
        public void AddAnimationFrame(Rectangle newRect)
        {
            SourceRects.Add(newRect);
            numFrames++;
        }
        public void Update(GameTime gametime)
        {
            if (numFrames > 1)
            {
                // Time is scaled by GameManager.TimeModifier. At most one frame advances per
                // Update, and any leftover time is dropped when the timer resets to 0.
                currentFrameTime += (float)gametime.ElapsedGameTime.TotalSeconds * GameManager.TimeModifier;
                if (currentFrameTime > frameRate)
                {
                    currentFrameTime = 0;
                    currentFrame++;
                    if (currentFrame >= numFrames)
                        currentFrame = 0;

                    centerPoint.X = SourceRects[currentFrame].Width / 2;
                    centerPoint.Y = SourceRects[currentFrame].Height / 2;
                }
            }
        }

        public void Draw(SpriteBatch SB,Vector2 position, float alpha)
        {
            Color drawColor = color;
            // alpha 0..1 maps to 0..255 on the tint. With no tileset, nothing is drawn;
            // centerPoint as origin puts the frame's centre at position.
            drawColor.A = (byte)(255 * alpha);
            if (TileSet != null)
                SB.Draw(TileSet, position, SourceRects[currentFrame], drawColor, 0, centerPoint, 1.0f, SpriteEffects.None, layerDepth);
        }
        #endregion
    }
}
