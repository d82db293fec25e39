/*
 * Drives a stationary enemy from the player's visibility each frame. LineOfSight picks a search
 * state, and the state selects the animation, the warning effect and, at full visibility, a
 * lightning strike that kills the player. The notice effect is kept in a field so that it is
 * created once per sighting and released when the player drops out of view.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    class CH_CrystalSentinel : CH_Object
    {
        private EnemySearchState state;
        private SentinelNoticeEffect m_NoticeEffect;

        public CH_CrystalSentinel(AnimSet animations, Vector2 position, int width, int height, string name, Color color)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.CrystalSentinel;
        }

        public override void Update(GameTime gametime)
        {
            Direction playerDir;
            // Each of the three handled visibility values overwrites state, so the second switch
            // acts on this frame's result.
            switch (this.LineOfSight(GameManager.Player1.CenterPoint, out playerDir))
            {
                case VisibleType.NotVisible:
                    state = EnemySearchState.Idle;
                    break;
                case VisibleType.HalfVisible:
                    state = EnemySearchState.SpotsPlayer;
                    break;
                case VisibleType.FullVisible:
                    Game1.audioManager.Play("Sound_Bank", "Enemy_Spot_Kill");
                    state = EnemySearchState.ShootPlayer;

                    // The fixed name "Bolting Player" lets any enemy find an existing beam, so
                    // only one beam and zap are started while it exists.
                    if (EffectsManager.FindEffect("Bolting Player") == null)
                    {
                        LightningBeam.CreateEffect("Bolting Player", this.CenterPoint, GameManager.Player1.CenterPoint);
                        LightningZap.CreateEffect(null, GameManager.Player1.CenterPoint);
                    }

                    break;
            }

            switch (state)
            {
                case EnemySearchState.Idle:
                    DebugColor = Color.Blue;
                    // If the warning transition is playing, it is reversed. Otherwise Dark_Idle is
                    // set, unless the reverse transition is still running, so that transition is
                    // not cut off.
                    if (myAnimations.GetAnimName() == "Trans_Dark_To_Warn")
                    {
                        myAnimations.SetAnimation("Trans_Warn_To_Dark", true);
                    }
                    else if (myAnimations.GetAnimName() != "Trans_Warn_To_Dark" &&
                             myAnimations.GetAnimName() != "Dark_Idle")
                    {
                        myAnimations.SetAnimation("Dark_Idle");
                    }

                    if (m_NoticeEffect != null)
                    {
                        // Clearing IsNeeded lets the effect switch off its particles and then
                        // delete itself, instead of being removed at once.
                        m_NoticeEffect.IsNeeded = false;
                    }

                    break;
                case EnemySearchState.SpotsPlayer:
                    DebugColor = Color.Orange;
                    myAnimations.SetAnimation("Trans_Dark_To_Warn");

                    // A fresh effect is made when there is none, when the last one was released,
                    // or when EffectsManager no longer holds it.
                    if (m_NoticeEffect == null ||
                        (m_NoticeEffect != null && (m_NoticeEffect.IsNeeded == false)) ||
                        (m_NoticeEffect != null && EffectsManager.ContainsEffect(m_NoticeEffect) == false))
                    {
                        m_NoticeEffect = SentinelNoticeEffect.CreateEffect(null, this.CenterPoint);
                        m_NoticeEffect.IsNeeded = true;

                    }
                    break;
                case EnemySearchState.ShootPlayer:
                    DebugColor = Color.Red;
                    myAnimations.SetAnimation("Burst_Idle");

                    GameManager.KillPlayer();
                    break;
            }

            base.Update(gametime);
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // Always reports the collision as handled, with no reaction from the sentinel.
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
    }
}
