/*
 * Stores a level's tiles as one flat array per layer, indexed row by row (index = y *
 * numTilesWidth + x). Layer 0 also carries walkability, which GetCollision, RayCastCollision,
 * GetWalkable and Draw's depth rules read. Update and Draw visit every tile and act only on those
 * whose screen rectangle meets Camera.Viewport, and Draw also sets each drawn tile's layer depth
 * from its row and walkability. LoadConnectedMap hands off to the level manager to save and start
 * the next level.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    class TileMap
    {
        public List<Tile[]> TileData;  
        private Tile[] TriggerTiles;
        public int TileSize;
        private int tileHalfWidth;
        private int tileHalfHeight;
        public float halfTileDepth;
        public int numTilesWidth;
        public int numTilesHeight;

        public int TileMapWidth
        {
            get { return numTilesWidth * TileSize; }
        }

        public int TileMapHeight
        {
            get { return numTilesHeight * TileSize; }
        }

        public Rectangle TileMapRect;

        public int MapID;
        public int[] Connections;


        //Constructor
        public TileMap(int numTilesWidth, int numTilesHeight, int tileSize, int layers, int mapID, int[] connections)
        {
            this.numTilesWidth = numTilesWidth;
            this.numTilesHeight = numTilesHeight;
            this.TileSize = tileSize;
            tileHalfWidth = tileSize / 2;
            tileHalfHeight = tileSize / 2;

            MapID = mapID;
            // Copies the values, so later changes to the caller's array do not reach the map.
            Connections = new int[connections.Length];
            for (int i = 0; i < connections.Length; i++)
            {
                Connections[i] = connections[i];
            }

            TriggerTiles = new Tile[numTilesWidth * numTilesHeight];
            TileData = new List<Tile[]>(layers);

            for (int i = 0; i < layers; i++)
            {
                TileData.Add(new Tile[numTilesWidth * numTilesHeight]);
            }

            TileMapRect = new Rectangle(0, 0, numTilesWidth * tileSize, numTilesHeight * tileSize);

            // Equals the depth step between adjacent rows in Draw, 0.5 / numTilesHeight: 10 rows
            // give 0.05.
            halfTileDepth = 1.0f/(numTilesHeight * 2.0f);
        }

        //Methods
        public void Update(GameTime gametime)
        {
            // Updates tiles on every layer, including any not marked IsValid, but only where their
            // TileSize square around the screen center meets the viewport.
            Vector2 screenPosition = new Vector2(0, 0);

            for (int j = 0; j < TileData.Count; j++)
            {
                for (int i = 0; i < TileData[j].Length; i++)
                {
                    screenPosition = Camera.GetScreenPosition(GetTileCenter(i));
                    if (Camera.InViewPort(new Rectangle((int)screenPosition.X - tileHalfWidth, (int)screenPosition.Y - tileHalfHeight, TileSize, TileSize)))
                    {
                        TileData[j][i].Update(gametime);
                    }                   
                }
            }
        }

        public void Draw(SpriteBatch SB, float alpha, int depth)
        {
            Vector2 screenPosition = new Vector2(0, 0);
            for (int i = 0; i < TileData[depth].Length; i++)
            {
                if (TileData[depth][i].IsValid)
                {
                    screenPosition = Camera.GetScreenPosition(GetTileCenter(i));
                    if (Camera.InViewPort(new Rectangle((int)screenPosition.X - tileHalfWidth, (int)screenPosition.Y - tileHalfHeight, TileSize, TileSize)))
                    {
                            // Row-based depth on a 0 to 0.5 scale: tile center Y 176 with TileSize
                            // 32 is row 5, and in a 10-row map that gives 5 / 10 * 0.5 = 0.25.
                            int indexPosY = (int)(GetTileCenter(i).Y / TileSize);

                            int maxVal = TileMapHeight / TileSize;
                            float layerDepth = (float)indexPosY / (float)maxVal;
                            layerDepth = layerDepth * 0.5f;
                            // Over walkable ground, layers 0 and 1 get near-zero depths and layer
                            // 2 gets 0.5; any other layer keeps the row depth.
                            if (TileData[0][i].Walkable)
                            {
                                if (depth == 2)
                                {
                                    layerDepth = 0.5f; 
                                }
                                else if (depth == 1)
                                {
                                    layerDepth = 0.0001f; 
                                }
                                else if (depth == 0)
                                {
                                    layerDepth = 0.00001f;
                                }
                            }
                            else
                            {
                                // Over a blocking tile, layer 0 stays near zero, and higher layers
                                // depend on the tile one row below.
                                if (depth == 0)
                                {
                                    layerDepth = 0.00001f;
                                }
                                else
                                {
                                    //look to see what the tile at the index below us is!
                                    Vector2 checkIndex = GetTileCenter(i) + new Vector2(0, TileSize);

                                    //check walkable
                                    if (!GetWalkable(checkIndex))
                                    {
                                        // Blocking below gives a fixed depth under 0.49, e.g.
                                        // three layers at depth 1 give 0.49 - 2 * 0.01 = 0.47. The
                                        // last row counts as blocked below, since GetWalkable
                                        // gives false past the array's end.
                                        layerDepth = 0.49f - ((TileData.Count - depth) * 0.01f);
                                    }
                                    else
                                    {
                                        // Walkable below puts the tile one row step deeper, e.g.
                                        // 0.25 + 0.05 = 0.30 in a 10-row map.
                                        layerDepth += halfTileDepth;
                                    }
                                }
                                
                            }
                           
                            TileData[depth][i].SetLayerDepth(layerDepth);
                        
                        TileData[depth][i].Draw(SB, screenPosition, alpha);
                    }
                }
            }
        }

        public void AddTile(int depth, int index, Texture2D texture, List<int> indexes, Color color, int frameRate)
        {
            List<Rectangle> rectangles = new List<Rectangle>();
            for (int i = 0; i < indexes.Count; i++)
            {

                if (texture != null)
                {
                    // Frame index to sprite-sheet cell: a 128-wide sheet with TileSize 32 has 4
                    // columns, so index 5 maps to (32, 32).
                    rectangles.Add(new
                        Rectangle(indexes[i] % (texture.Width / TileSize) * TileSize,
                                  indexes[i] / (texture.Width / TileSize) * TileSize, TileSize, TileSize));
                }
                else
                {
                    // Without a texture every frame is a placeholder 32-pixel rectangle.
                    rectangles.Add(new Rectangle(0, 0, 32, 32));
                }
            }

            // The first frame starts the tile; an empty indexes list makes rectangles[0] throw
            // ArgumentOutOfRangeException.
            TileData[depth][index] = new Tile(texture, rectangles[0], depth, color, texture != null);

            TileData[depth][index].DefineAnimations(rectangles, frameRate);
        }

        public void SetTileCollision(int index, bool walkable)
        {
            // Walkability lives only on layer 0.
            TileData[0][index].Walkable = walkable;
        }

        public void SetTileCollision(Vector2 position, bool walkable)
        {
            SetTileCollision(GetIndex(position), walkable);
        }

        //Helper Functions
        public Vector2 GetTileCenter(int index)
        {
            // With 10 tiles per row and TileSize 32, index 23 is column 3, row 2, centered at
            // (112, 80).
            return (GetXY(index) * new Vector2(TileSize, TileSize)) + new Vector2(TileSize / 2, TileSize / 2);
        }

        public Vector2 GetXY(int index)
        {
            return new Vector2(index % this.numTilesWidth, index / this.numTilesWidth);
        }

        public int GetIndex(Vector2 position)
        {
            // The row truncates before scaling, then X is added as a float and the sum truncated:
            // (70, 40) with TileSize 32 and 10 tiles per row gives 10 + 2.19, so 12. An X beyond
            // the last column spills into the next row.
            return (int)(((int)(position.Y / TileSize) * numTilesWidth) + (position.X / TileSize));
        }

        public bool GetCollision(Rectangle collisionRect)
        {
            bool collided = false;
            // Scans every base-layer tile without stopping early and reports whether any blocking
            // one overlaps.
            for (int i = 0; i < TileData[0].Length; i++)
            {
                if (!TileData[0][i].Walkable)
                {
                    
                    Rectangle colliderRect = new Rectangle((int)(GetXY(i).X * TileSize), (int)(GetXY(i).Y * TileSize), TileSize, TileSize);
                    // XNA's Intersects is strict, so a rect that only touches a blocking tile's
                    // edge does not collide.
                    if (collisionRect.Intersects(colliderRect))
                    {
                        collided = true;
                    }
                }
            }
            return collided;
        }

        public bool RayCastCollision(Vector2 position1, Vector2 position2)
        {
            bool hit = false;

            Vector2 checkpos = position1;

            // Steps from position1 toward position2 by at most half a tile per axis each pass,
            // clamped so it never overshoots, and tests each point it lands on, while the
            // base-layer tile there differs from the one at position2. From (16, 16) to (80, 16)
            // with TileSize 32 it tests X 32, 48 and 64.
            while (TileData[0][GetIndex(checkpos)] != TileData[0][GetIndex(position2)])
            {

                //get direction
                if (position2.X < checkpos.X)
                {
                    checkpos.X = MathHelper.Max(checkpos.X - tileHalfWidth, position2.X);
                }
                else if (position2.X > checkpos.X)
                {
                    checkpos.X = MathHelper.Min(checkpos.X + tileHalfWidth, position2.X);
                }

                if (position2.Y < checkpos.Y)
                {
                    checkpos.Y = MathHelper.Max(checkpos.Y - tileHalfHeight, position2.Y);
                }
                else if (position2.Y > checkpos.Y)
                {
                    checkpos.Y = MathHelper.Min(checkpos.Y + tileHalfHeight, position2.Y);
                }

                // A blocking tile or an object under the point ends the cast as a hit.
                if (!TileData[0][GetIndex(checkpos)].Walkable || GameManager.ObjectManager.PointToObject (checkpos))
                {
                    hit = true;
                    break;
                }
            }

            return hit;
        }

        public bool GetWalkable(Vector2 position)
        {
            int index = GetIndex(position);

            // Only an index past the end is rejected, and the && keeps that index from being read.
            return (index < TileData[0].Length && TileData[0][GetIndex(position)].Walkable);
        }

        public bool LoadConnectedMap(int index)
        {
            bool loading = false;

            //first save
            GameManager.mainLevelManager.SaveGame(false);

            //get chapter number
            int chapterNum = GameManager.mainLevelManager.currentChapter;

            // The game is saved before trying to advance. When the level manager advances, interps
            // are locked, the level is unlocked and started, and the music fades if the chapter
            // changed from a non-zero one; a second save runs whether or not the level changed.
            if (GameManager.mainLevelManager.GoToNextLevel(false, true))
            {
                GameManager.mainLevelManager.LockInterps();
                GameManager.mainLevelManager.UnlockLevel();
                GameManager.StartLevel(GameManager.mainLevelManager.GetCurrentLevel());
                loading = true;

                //fade the music when the chapter changes
                if (chapterNum != GameManager.mainLevelManager.currentChapter && chapterNum != 0)
                {
                    Game1.audioManager.FadeLevelMusic();
                }
            }

            //save again now that the level is unlocked
            GameManager.mainLevelManager.SaveGame(false);

            return loading;
        }
 
    }
}
