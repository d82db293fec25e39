using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
namespace Crystal_Hunters
{
    /// <summary>
    /// Floor switch. An actor lined up with its center calls ActivateObjectsByName for objectName.
    /// PressureSwitch types call it again when that actor steps off.
    /// </summary>
    class CH_GroundSwitch : CH_Object
    {
        private CH_Object mySwitchObject;
        private string objectName;
        private Actor myCollidingActor;

        public CH_GroundSwitch(AnimSet animations, Vector2 position, int width, int height, string name, Color color, CH_Type type, string objectName) :
            base(animations, position, width, height, name, color)
        {
            this.type = type;

            bEnabled = false;
            bIsCollidable = false;

            this.objectName = objectName;
            // This can be null if the named object doesn't exist yet. CollisionReaction repeats
            // the lookup.
            mySwitchObject = GameManager.ObjectManager.GetObjectByName(objectName);

            // Overwrite
            LayerDepth = .5f;     // Overwrite layerdepth
            myAnimations.AddAnimation("Switch Up", 1, 0, 0, 0, 0, width, height, true, false); // Single animation

            myAnimations.AddAnimation("Switch Down", 1, 0, 0, 1, 0, width, height, true, false); // Single animation

            myAnimations.SetAnimation("Switch Up");
        }

        public override void Update(GameTime gametime)
        {
            // If this switch is enabled and a pressure switch and the object colliding is no longer colliding...
            if (bEnabled && type == CH_Type.PressureSwitch && myCollidingActor.CollisionRect.Intersects(CollisionRect) == false)
            {
                // Clearing bEnabled lets the next lined-up actor press the switch again. Only
                // PressureSwitch types ever release here; other types stay down.
                bEnabled = false;
                GameManager.ObjectManager.ActivateObjectsByName(objectName, this);

                // Play pressure switch released
                Game1.audioManager.Play("Sound_Bank", "Pressure_Switch_Released");

                myAnimations.SetAnimation("Switch Up");
            }

            base.Update(gametime);
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // Bullets never press the switch and never trigger the player event below.
            if (collidingActor.type == CH_Type.Bullet)
            {
                return false;
            }

            // If this switch isn't enabled...
            if (bEnabled == false)
            {
                // Check to see if the colliding object is lined up with the switch's center
                if (collidingActor.CollisionRect.Center.X == CollisionRect.Center.X ||
                    collidingActor.CollisionRect.Center.Y == CollisionRect.Center.Y)
                {
                    // Ensure we have the switch object
                    if (mySwitchObject == null)
                    {
                        // Centers are integer pixels, so the actor's center must equal the
                        // switch's center exactly on X or on Y. One pixel off does not press it.
                        mySwitchObject = GameManager.ObjectManager.GetObjectByName(objectName);
                    }

                    bEnabled = true;
                    GameManager.ObjectManager.ActivateObjectsByName(objectName, this);

                    // Play swith hit
                    Game1.audioManager.Play("Sound_Bank", "Switch_Hit");

                    myCollidingActor = collidingActor;
                    myAnimations.SetAnimation("Switch Down");
                }
            }

            // If the player is on the switch, post a dialogNode
            if (collidingActor.type == CH_Type.Player
                && collidingActor.CollisionRect.Center.X == CollisionRect.Center.X
                && collidingActor.CollisionRect.Center.Y == CollisionRect.Center.Y)
            {
                // This is posted on every collision call while the player stays centered, not just
                // once.
                StringEventManager.PostEvent(name);
            }


            // Always false, so the switch never stops movement.
            return false;
        }

        /// <summary>
        /// Changes only the sound and sprite before base.Enable. It does not call
        /// ActivateObjectsByName or record a colliding actor.
        /// </summary>
        public override void Enable(bool enabled)
        {
            //Call the "hit" behaviors, but don't just call this CollisionReaction function,
            //as it might not be able to Enable it.
            if (enabled)
            {
                // Play swith hit
                Game1.audioManager.Play("Sound_Bank", "Switch_Hit");
                myAnimations.SetAnimation("Switch Down");
            }
            else
            {
                // Play pressure switch released
                Game1.audioManager.Play("Sound_Bank", "Pressure_Switch_Released");
                myAnimations.SetAnimation("Switch Up");
            }
            base.Enable(enabled);

        }

        public override void GetLayerDepth()
        {
            LayerDepth = .001f;
        }
    }
}
