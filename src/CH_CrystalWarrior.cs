/*
 * Runs a patrolling enemy that moves back and forth along one axis: vertical when built with
 * direction 0, horizontal otherwise. Update advances the decorative rotations, orbiting shards and
 * position trail, moves the body, and resolves object and tile collisions through
 * CollisionReaction. It then kills the player if the player is fully visible and lined up.
 * CollisionReaction reverses the heading at most once per velocityTime and halts the enemy when it
 * is boxed in on both sides; Update restarts it once either side opens. Draw renders the faint
 * trail, then the orbits, then additive rotating layers.
 */
using System;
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
    class CH_CrystalWarrior : CH_Object
    {
        private EnemySearchState state;
        private float velocityTimer;
        private float velocityTime;
        /// <summary>
        /// True means movement along Y, false means movement along X.
        /// </summary>
        private bool direction;

        /// <summary>
        /// Rotation angles and angular speeds for the drawn layers, one entry per layer; speeds are
        /// in radians per second of game time.
        /// </summary>
        private List<float> m_RotVals;
        private List<float> m_RotValSpeeds;
        private int m_nNumRots;
        private int m_nNumOrbitGraphics;
        private List<OrbitGraphic> m_OrbitGraphics;
        private List<Vector2> m_Trail;
        private int m_nTrailMax;

        public CH_CrystalWarrior(AnimSet animations, Vector2 position, int width, int height, string name, Color color, int direction)
            : base(animations, position, width, height, name, color)
        {
            m_nTrailMax = 20;
            m_Trail = new List<Vector2>();

            m_RotVals = new List<float>();
            m_RotValSpeeds = new List<float>();
            m_nNumRots = 5;

            // With 5 layers the start angles are 0, π/5 up to 4π/5, and the speeds (i+1)-2.5 are
            // -1.5, -0.5, 0.5, 1.5 and 2.5. The zero guard only matters for an even count: 4 gives
            // -1, 0, 1, 2, and the 0 becomes 0.1.
            float rotStep = MathHelper.Pi / m_nNumRots;
            for(int i=0; i<m_nNumRots; ++i) 
            {
                m_RotVals.Add(i * rotStep);
                float val = (i + 1) - m_nNumRots * 0.5f;
                m_RotValSpeeds.Add(val);
                if (m_RotValSpeeds[i] == 0)
                    m_RotValSpeeds[i] = 0.1f;
            }

            m_nNumOrbitGraphics = 4;
            m_OrbitGraphics = new List<OrbitGraphic>();
            // Four shards spaced 90 degrees apart; this overrides the random start angle that
            // OrbitGraphic picks.
            float divAngle = 360.0f/m_nNumOrbitGraphics;
            for (int i = 0; i < m_nNumOrbitGraphics; ++i)
            {
                OrbitGraphic newOrbit = new OrbitGraphic(this, LayerDepth + 0.01f);
                newOrbit.Texture = Game1.sprCrystal_ShotSingle;
                newOrbit.angle = i * divAngle;
                newOrbit.speed = 1.0f;
                m_OrbitGraphics.Add(newOrbit);
            }

            type = CH_Type.CrystalWarrior;
            Speed = 2.0f;

            if (direction == 0)
            {
                Velocity.Y = 1;
                Velocity.X = 0;
                this.direction = true;
            }
            else
            {
                Velocity.Y = 0;
                Velocity.X = 1;
                this.direction = false;
            }

            velocityTime = 0.06f;
            // Starting the timer at velocityTime lets the first collision reverse at once, because
            // Update adds elapsed time before collisions are checked.
            velocityTimer = velocityTime;
            LayerDepthPriority = 1.0f;
            bIsCollidable = true;
            
            
        }

        public override void Update(GameTime gametime)
        {
            for(int i=0; i<m_nNumRots; ++i) 
            {
                // Elapsed milliseconds are turned into seconds. An angle is pulled back by 2π only
                // after it passes 2π.
                m_RotVals[i] += m_RotValSpeeds[i] * (gametime.ElapsedGameTime.Milliseconds * 0.001f);

                if (m_RotVals[i] > 2.0f * MathHelper.Pi)
                    m_RotVals[i] -= 2.0f * MathHelper.Pi;
            }

            foreach (OrbitGraphic og in m_OrbitGraphics)
            {
               og.Update(gametime);
            }

            // The trail keeps the last 20 centre points, oldest first, dropping one from the front
            // each frame once it is full.
            m_Trail.Add(new Vector2(CenterPoint.X, CenterPoint.Y));
            
            if (m_Trail.Count > m_nTrailMax)
            {
                m_Trail.RemoveAt(0);
            }

            // Zero velocity means CollisionReaction stopped the enemy. It resumes in the positive
            // direction of its axis as soon as it is not blocked on both sides.
            if (Velocity.X == 0.0f && Velocity.Y == 0.0f)
            {
                bool blockedIn = false;
                if (direction)
                {
                    if (GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                        blockedIn = true;
                }
                else
                {
                    if (GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                        blockedIn = true;
                }

                if (!blockedIn)
                {
                    if (direction)
                    {
                        Velocity.Y = 1;
                    }
                    else
                    {
                        Velocity.X = 1;
                    }
                }
            }
            
            // For example, Speed 2 with TimeModifier 1 moves 2 pixels per frame.
            this.Position += Velocity * (Speed * GameManager.TimeModifier);
            // The rectangle is rebuilt before CheckCollision so that object tests use the new
            // position.
            CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
            velocityTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
            GameManager.ObjectManager.CheckCollision(this);


            // Tile hits pass the enemy itself, which skips the alignment checks in
            // CollisionReaction and goes straight to reversing or stopping.
            if (CheckTileCollision())
                CollisionReaction(this);
            
			// Rebuilt again because CollisionReaction may have moved Position back.
			CollisionRect = new Rectangle((int)Position.X, (int)Position.Y, width, height);
			ConstrainToMap();


            Direction playerDir;
            
            switch (this.LineOfSight(GameManager.Player1.CenterPoint, out playerDir))
            {
                case VisibleType.NotVisible:
                    state = EnemySearchState.Idle;
                    break;
                case VisibleType.HalfVisible:
                    state = EnemySearchState.SpotsPlayer;
                    break;
                case VisibleType.FullVisible:
                    // A kill needs full visibility and the player's centre within 7 pixels of this
                    // centre on X or on Y; centres at X 103 and 100 qualify. If the player is
                    // fully visible but not lined up, state keeps its previous value.
                    if ((GameManager.Player1.CenterPoint.X > this.CenterPoint.X - 7.0f && GameManager.Player1.CenterPoint.X < this.CenterPoint.X + 7.0f) ||
                        (GameManager.Player1.CenterPoint.Y > this.CenterPoint.Y - 7.0f && GameManager.Player1.CenterPoint.Y < this.CenterPoint.Y + 7.0f))
                    {
                        state = EnemySearchState.ShootPlayer;

                        Game1.audioManager.Play("Sound_Bank", "Enemy_Spot_Kill");

                        if (EffectsManager.FindEffect("Bolting Player") == null)
                        {
                            LightningBeam.CreateEffect("Bolting Player", this.CenterPoint, GameManager.Player1.CenterPoint);
                            LightningZap.CreateEffect(null, GameManager.Player1.CenterPoint);
                        }
                    }
                    
                    break;
            }

            switch (state)
            {
                case EnemySearchState.Idle:
                    DebugColor = Color.Blue;
                    break;
                case EnemySearchState.SpotsPlayer:
                    DebugColor = Color.Orange;
                    break;
                case EnemySearchState.ShootPlayer:
                    DebugColor = Color.Red;

                    GameManager.KillPlayer();
                    break;
            }

        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // Non-collidable actors are ignored, and a hidden or inactive warrior reports false.
            if (!collidingActor.bIsCollidable)
                return true;

            if (!bIsVisible || !bIsActive)
                return false;

            if (direction)
            {
                if (collidingActor != this)
                {
                    // Another actor only counts when it is within 16 pixels across the axis of
                    // travel. For a vertical mover, an actor 20 pixels to the side returns true
                    // with no reaction.
                    Vector2 dif = collidingActor.CenterPoint - CenterPoint;

                    if (dif.X <= 16 && dif.X >= -16)
                    {

                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (collidingActor != this)
                {
                    Vector2 dif = collidingActor.CenterPoint - CenterPoint;

                    if (dif.Y <= 16 && dif.Y >= -16)
                    {

                    }
                    else
                    {
                        return true;
                    }
                }
            }

            // Reversal undoes this frame's step, flips velocity and works out the new heading; if
            // CheckSide reports that side, the enemy stops and snaps to its node. Resetting the
            // timer stops it flipping again while it still overlaps.
            if (velocityTimer > velocityTime)
            {
                Position -= Velocity * (Speed * GameManager.TimeModifier);
                Velocity = -Velocity;

                Direction dir = Direction.Down;

                if (direction)
                {
                    if (Velocity.Y > 0.0f)
                        dir = Direction.Down;
                    else
                        dir = Direction.Up;
                }
                else
                {
                    if (Velocity.X > 0.0f)
                        dir = Direction.Right;
                    else
                        dir = Direction.Left;
                }

                if (GameManager.navigationMesh.CheckSide(this, CenterPoint, dir))
                {
                    Velocity.X = 0.0f;
                    Velocity.Y = 0.0f;
                    LockOnCenterNode();
                }
                velocityTimer = 0.0f;
                
                return true;
            }


            // Inside the throttle window the enemy does not reverse; it stops only when both ends
            // of its axis are blocked.
            bool blockedIn = false;
            if (direction)
            {
                if (GameManager.navigationMesh.CheckBlockIn(this, Direction.Up).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Down).Collision)
                    blockedIn = true;
            }
            else
            {
                if (GameManager.navigationMesh.CheckBlockIn(this, Direction.Left).Collision && GameManager.navigationMesh.CheckBlockIn(this, Direction.Right).Collision)
                    blockedIn = true;
            }


            if (blockedIn)
            {
                
                Position -= Velocity * (Speed * GameManager.TimeModifier);
                Velocity.X = 0.0f;
                Velocity.Y = 0.0f;
                this.LockOnCenterNode();
            }        



            return true;
        }

        /**
         * DIE IF HIT BY A LASER
         */
        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
            Game1.audioManager.Play("Sound_Bank", "Laser_Death");
            Kill();
        }

        public override void Draw(SpriteBatch SB, float alpha)
        {
            Color c;
            c = Color.White;            
            // An alpha of 0.5 gives A = 127.
            c.A = (byte)(255.0f * alpha);

            Rectangle r;
            // Uses the same +8 Y offset as the orbit shards.
            r = new Rectangle((int)CenterPoint.X, (int)CenterPoint.Y + 8, width/1, height/1);

            // Each layer's origin is pushed 4 pixels in a fixed direction set by its speed value,
            // so the layers spin off-centre.
            float rad = 4.0f;
            for (int j = 0; j < m_Trail.Count; ++j)
            {
                for (int i = 0; i < m_nNumRots; ++i)
                {
                    Color trailColor;
                    trailColor = new Color(0.05f, 0.05f, 0.05f, 0.05f);
                    float val = m_RotValSpeeds[i];
                    float sin = (float)Math.Sin(val);
                    float cos = (float)Math.Cos(val);
                    Vector2 offset = new Vector2(width*0.5f + cos*rad, height*0.5f + sin*rad);

                    // Copies shrink toward older points: index 0 draws at size 0, and with 20
                    // points index 19 draws at 19/20*0.8 = 0.76 of full size. That is up to 100
                    // faint draws per frame.
                    float per = (float)j/m_Trail.Count * 0.8f;
                    Rectangle trailRect;
                    trailRect = new Rectangle((int)m_Trail[j].X, (int)m_Trail[j].Y + 8, (int)(width * per), (int)(height * per));

                    myAnimations.Draw(SB, trailRect, trailColor, m_RotVals[i], offset, SpriteEffects.None, LayerDepth);
                }
            }
            
            foreach (OrbitGraphic og in m_OrbitGraphics)
            {
                og.Draw(SB);
            }

            // Ends the caller's batch to draw the layers additively, then reopens it with
            // FrontToBack AlphaBlend so later drawing can continue.
            SB.End();
            SB.Begin(SpriteSortMode.FrontToBack, BlendState.Additive, SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

            for(int i=0; i<m_nNumRots; ++i) 
            {
                float val = m_RotValSpeeds[i];
                float sin = (float)Math.Sin(val);
                float cos = (float)Math.Cos(val);
                Vector2 offset = new Vector2(width*0.5f + cos*rad, height*0.5f + sin*rad);
                myAnimations.Draw(SB, r, c, m_RotVals[i], offset, SpriteEffects.None, LayerDepth);
            }


            SB.End();
            SB.Begin(SpriteSortMode.FrontToBack, BlendState.AlphaBlend);
            
        }


    }
}
