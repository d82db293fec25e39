/*
 * Implements a door whose enabled state means open: open doors are not collidable and close doors
 * block. Enable requests are applied at once when nothing overlaps the door, otherwise held as
 * pending and applied by Update once the overlap clears. BaseEnable does the actual switch, with
 * sound and effect on request.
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
    class CH_LockedDoor : CH_Object
    {
        /// <summary>
        /// Set while an enable request waits for the doorway to be clear.
        /// </summary>
        private bool prepEnabled;
        /// <summary>
        /// Requested state to apply once prepEnabled is honoured.
        /// </summary>
        private bool enableTemp;
        public CH_LockedDoor(AnimSet animations, Vector2 position, int width, int height, string name, Color color, string baseEnabled)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.LockedDoor;

            // A "0" flag opens the door at construction without sound or effect.
            if (baseEnabled == "0")
            {
                BaseEnable(true, false);
            }
            prepEnabled = false;
            enableTemp = false;
        }

        public override bool CollisionReaction(Actor collidingActor)
        {
            // An invisible door reports no collision; a visible one reports one.
            bool becollidable = true;
            if (bIsVisible == false)
            {
                becollidable = false;
            }
            return becollidable;
        }

        public override bool IsCollidable(Actor toCheck)
        {
            // Bullets always pass through, whatever the door's state.
            if (toCheck.type == CH_Type.Bullet)
                return false;
            return base.IsCollidable(toCheck);
        }

        public override void Update(GameTime gametime)
        {
            // A pending request is retried every frame and applied the first time nothing overlaps
            // the door.
            if (prepEnabled)
            {
                if (!GameManager.ObjectManager.CheckCollision(this))
                {
                    BaseEnable(enableTemp, true);
                    prepEnabled = false;
                }
            }
            base.Update(gametime);
        }

        public override void Enable(bool enabled)
        {
            if (!GameManager.ObjectManager.CheckCollision(this))
            {
                BaseEnable(enabled, true);
            }
            else
            {
                // A second request while one is pending cancels it rather than replacing it,
                // whatever state it asks for.
                if (!prepEnabled)
                {
                    prepEnabled = true;
                    enableTemp = enabled;
                }
                else
                {
                    prepEnabled = false;
                }
            }
        }

        private void BaseEnable(bool enabled, bool playSound)
        {
            // Collision is the inverse of enabled, so an open door can be walked through.
            bIsCollidable = !enabled;
            base.Enable(enabled);
            if (enabled)
            {
                if (playSound)
                {
                    // Sound and effect play only on requested changes, not on the silent opening
                    // at construction.
                    Game1.audioManager.Play("Sound_Bank", "Locked_Door_Open");
                    DoorOpenEffect.CreateEffect(null, CenterPoint);
                }
                myAnimations.SetAnimation("Open");
            }
            else
            {
                if (playSound)
                {
                    Game1.audioManager.Play("Sound_Bank", "Locked_Door_Closing");
                }
                myAnimations.SetAnimation("Locked");
            }
        }

        /// <summary>
        /// A closed door draws just above its base depth, and an open one at a fixed 0.0001.
        /// </summary>
        public override void GetLayerDepth()
        {
            if (!bEnabled)
            {
                base.GetLayerDepth();
                LayerDepth += 0.001f;
            }
            else
            {
                LayerDepth = 0.0001f;
            }
        }
    }
}
