using System.Collections.Generic;
#if WINDOWS
#endif
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Crystal_Hunters
{
    class LaserSaveState
    {
        public bool s_fireLaser;
        public LaserSaveState(bool fireLaser)
        {
            s_fireLaser = fireLaser;
        }
    }

    class CH_Laser : CH_Object
    {
        Direction facingDir;
        Direction collideDir;
        Rectangle myLaser;
        Vector2 offset;
        bool fireLaser;
        bool collisionFaceUp;
        LaserImpactEffect laserImpact;
        List<LaserSaveState> mySaveState;

        public CH_Laser(AnimSet animations, Vector2 position, int width, int height, string name, Color color, int direction)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.Laser;
            offset = new Vector2(0, 0);
            fireLaser = true;
            switch (direction)
            {
                case 0: //left
                    facingDir = Direction.Left;
                    collideDir = Direction.Right;
                    myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 5, -GameManager.CurrentTileMap.TileMapWidth, 10);
                    offset.X = -this.width;
                    break;
                case 1: //right
                    facingDir = Direction.Right;
                    collideDir = Direction.Left;
                    myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 5, GameManager.CurrentTileMap.TileMapWidth, 10);
                    offset.X = this.width;
                    break;
                case 2: //up
                    facingDir = Direction.Up;
                    collideDir = Direction.Down;
                    myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y, 10, -GameManager.CurrentTileMap.TileMapHeight);
                    offset.Y = -this.height;
                    break;
                case 3: //down
                    facingDir = Direction.Down;
                    collideDir = Direction.Up;
                    myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y, 10, GameManager.CurrentTileMap.TileMapHeight);
                    offset.Y = this.height;
                    break;
            }
            LayerDepthPriority = 1.0f;
            mySaveState = new List<LaserSaveState>();
            mySaveState.Add(new LaserSaveState(fireLaser));
        }
        public void SetFireLaser(bool enable)
        {
            fireLaser = enable;
        }
        #region UPDATE
        public override void Update(GameTime gametime)
        {
            if (fireLaser)
            {
                TraceLaser();
            }
            base.Update(gametime);
        }
        #endregion
        #region DRAW
        public override void Draw(SpriteBatch SB, float alpha)
        {
            Color tempColor = Color.White;
            tempColor.A = (byte)(255 * alpha);
            base.Draw(SB, alpha);
        }
        public void DrawLasers(SpriteBatch SB, float alpha)
        {
            Color tempColor = Color.White;
            tempColor.A = (byte)(255 * alpha);
            if (laserImpact == null)
                laserImpact = LaserImpactEffect.CreateEffect(null, new Vector2(-100, -100));
            laserImpact.Visible = fireLaser;
            if (GameManager.GameState == GameState.PlayerDeath ||
                GameManager.GameState == GameState.RestartLevel ||
                GameManager.GameState == GameState.BeginLevel)
            {
                laserImpact.Visible = false;
            }
            collisionFaceUp = false;
            if (fireLaser)
            {
                #region NOW_DRAW_WHOLE_SEGMENTED_LASER
                Rectangle laserSBRect = new Rectangle(0, 0, 32, 32);
                if (myLaser.Height > myLaser.Width)
                {
                    laserSBRect = new Rectangle(32, 0, 32, 32);
                }
                SB.End();
                SB.Begin(SpriteSortMode.BackToFront, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);
                Rectangle updatedRect = new Rectangle(myLaser.X, myLaser.Y + 8, myLaser.Width, myLaser.Height);
                if (facingDir == Direction.Down)
                {
                    SB.Draw(Game1.sprLaserBeam, updatedRect, new Rectangle?(laserSBRect), tempColor, 0f, Vector2.Zero, SpriteEffects.None, LayerDepth + 0.001f);
                }
                else
                {
                    SB.Draw(Game1.sprLaserBeam, updatedRect, new Rectangle?(laserSBRect), tempColor, 0f, Vector2.Zero, SpriteEffects.None, LayerDepth - 0.001f);
                }
                SB.End();
                SB.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
                #endregion
            }
        }
        #endregion
        #region TRACE
        private void TraceLaser()
        {
            CollisionInfo_W collideWith = null;

            List<Actor> ignoreObjects = new List<Actor>();

            while (true)
            {
                collideWith = GameManager.navigationMesh.RayCastCollision(CenterPoint + offset, facingDir, false, ignoreObjects);
                if (collideWith.CollidedWith != null && collideWith.CollidedWith.CenterPoint.X != CenterPoint.X
                    && collideWith.CollidedWith.CenterPoint.Y != CenterPoint.Y && collideWith.CollidedWith.type == CH_Type.Player)
                {
                    ignoreObjects.Add(collideWith.CollidedWith);
                }
                else
                {
                    break;
                }
            }

            bool subtract = true;
            int centerVal = 16;
            if (collideWith.Collision)
            {
                if (collideWith.CollidedWith != null)
                {
                    if (collideWith.CollidedWith.type == CH_Type.CrystalMirror)
                    {
                        CH_CrystalMirror compareMirror = collideWith.CollidedWith as CH_CrystalMirror;
                        if (facingDir == compareMirror.collideDir[0] || facingDir == compareMirror.collideDir[1])
                            subtract = false;
                    }
                    if (collideWith.CollidedWith.type == CH_Type.WallSwitch ||
                        collideWith.CollidedWith.type == CH_Type.CrystalDefender ||
                        collideWith.CollidedWith.type == CH_Type.MovableBlock)
                        subtract = false;
                }
                switch (facingDir)
                {
                    case Direction.Left:
                        myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 12,
                                                collideWith.CollidedWith != null ? -(int)(collideWith.CollidedWith.CenterPoint.X - CenterPoint.X + (subtract ? centerVal : 0)) :
                                                -(int)(collideWith.NodeCollided.myPosition.X - CenterPoint.X - centerVal),
                                                10);
                        myLaser.X -= myLaser.Width;
                        break;
                    case Direction.Right:
                        myLaser = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y - 12,
                                                collideWith.CollidedWith != null ? (int)(collideWith.CollidedWith.CenterPoint.X - CenterPoint.X - (subtract ? centerVal : 0)) :
                                                (int)(collideWith.NodeCollided.myPosition.X - CenterPoint.X + centerVal),
                                                10);
                        break;
                    case Direction.Up:
                        myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y - 5,
                                                10,
                                               collideWith.CollidedWith != null ? -(int)(collideWith.CollidedWith.CenterPoint.Y - CenterPoint.Y + (subtract ? centerVal : 0)) :
                                                -(int)(collideWith.NodeCollided.myPosition.Y - CenterPoint.Y - centerVal));
                        myLaser.Y -= myLaser.Height;
                        break;
                    case Direction.Down:
                        myLaser = new Rectangle((int)CenterPoint.X - 5, (int)CenterPoint.Y,
                                                10,
                                                collideWith.CollidedWith != null ? (int)(collideWith.CollidedWith.CenterPoint.Y - CenterPoint.Y - (subtract ? centerVal : 0)) :
                                                (int)(collideWith.NodeCollided.myPosition.Y - CenterPoint.Y + centerVal));
                        break;
                }
                if (collideWith.CollidedWith != null)
                {
                    collideWith.CollidedWith.LaserCollision(collideDir, collideWith.CollidedWith.CenterPoint.X == CenterPoint.X || collideWith.CollidedWith.CenterPoint.Y == CenterPoint.Y);
                    CH_CrystalMirror m = collideWith.CollidedWith as CH_CrystalMirror;
                    if (m != null)
                    {
                        if (m.Position.X == Position.X || m.Position.Y == Position.Y)
                        {
                            collisionFaceUp = m.faceUp;
                        }
                    }
                    if (facingDir == Direction.Down)
                    {
                        collisionFaceUp = true;
                    }
                }
            }
            //Set Laser Impact Position;
            if (laserImpact != null)
            {
                switch (facingDir)
                {
                    case Direction.Up:
                        laserImpact.Pos = new Vector2(CenterPoint.X, myLaser.Top);
                        break;
                    case Direction.Right:
                        laserImpact.Pos = new Vector2(myLaser.Right, CenterPoint.Y);
                        break;
                    case Direction.Down:
                        laserImpact.Pos = new Vector2(CenterPoint.X, myLaser.Bottom);
                        break;
                    case Direction.Left:
                        laserImpact.Pos = new Vector2(myLaser.Left, CenterPoint.Y);
                        break;
                }
            }
        }
        #endregion
        #region COLLISION REACTION
        public override bool CollisionReaction(Actor collidingActor)
        {
            return true;
        }

        #endregion

        #region ENABLE
        public override void Enable(bool enabled)
        {
            fireLaser = !fireLaser;
            base.Enable(enabled);
        }

        #endregion

        #region SAVE

        public override void Save()
        {
            LaserSaveState s_saveState = new LaserSaveState(fireLaser);
            mySaveState.Add(s_saveState);
            if (mySaveState.Count >= GameHelper.numSaves)
            {
                mySaveState.RemoveAt(0);
            }
            base.Save();
        }
        #endregion

        #region LOAD

        public override void Load()
        {
            fireLaser = mySaveState[0].s_fireLaser;
            base.Load();
        }
        #endregion

        #region RESET SAVE

        public override void ResetSaves()
        {
            mySaveState.Clear();
            mySaveState.Add(new LaserSaveState(fireLaser));
            base.ResetSaves();
        }
        #endregion
    }
}
