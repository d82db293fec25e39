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
    internal enum CrystalType
    {
        Normal, Shot, Time, None
    }
    class CH_Crystal : CH_Object
    {
        CrystalType myType;
        public CH_Crystal(AnimSet animations, Vector2 position, int width, int height,
                          string name, Color color, CrystalType type)
            : base(animations, position, width, height, name, color)
        {
            this.type = CH_Type.Crystal;
            myType = type; 
            LayerDepthPriority = 0.1f;
            LayerDepth = 0.02f;
            bIsCollidable = true;
        }
        public override bool CollisionReaction(Actor collidingActor)
        {
            if (!bIsVisible) { return false;}
            if (collidingActor.name == "Player")
            {
                if (collidingActor.CollisionRect.Center.X > CollisionRect.Center.X - 7 &&
                    collidingActor.CollisionRect.Center.X < CollisionRect.Center.X + 7 &&
                    collidingActor.CollisionRect.Center.Y > CollisionRect.Center.Y - 7 &&
                    collidingActor.CollisionRect.Center.Y < CollisionRect.Center.Y + 7)
                {
                    bIsVisible = false;
                    bIsCollidable = false;
                    GameManager.GetCrystal(myType);
                    StringEventManager.PostEvent(name);
                    CrystalPickupEffect.CreateEffect(null, CenterPoint, new Vector2(0, -22));
                    CrystalEcho.CreateEffect(null, CenterPoint);
                }
                return false;
            }
            return true;
        }
        public override void Kill()
        {
            bIsCollidable = false;
            base.Kill();
        }
        public override bool IsCollidable(Actor toCheck)
        {
            if (toCheck.type == CH_Type.Player)
                return false;
            return base.IsCollidable(toCheck);
        }
        public override void GetLayerDepth()
        {
            base.GetLayerDepth();
            LayerDepth-= 0.001f;
        }
    }
}
