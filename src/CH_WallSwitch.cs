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
    class CH_WallSwitch : CH_Object
    {
        Direction facingDir;
        Vector2 offset;
        CH_Object mySwitchObject;
        string objectName;
        Node_W activationNode;

        public CH_WallSwitch(AnimSet animations, Vector2 position, int width, int height, string name, Color color, int direction, string objectName)
            : base(animations, position, width, height, name, color)
        {
            type = CH_Type.WallSwitch;
            switch (direction)
            {
                case 0: //left
                    facingDir = Direction.Left;
                    offset = new Vector2(-width, 0);
                    break;
                case 1: //right
                    facingDir = Direction.Right;
                    offset = new Vector2(width, 0);
                    break;
                case 2: //up
                    facingDir = Direction.Up;
                    offset = new Vector2(0, -height);
                    break;
                case 3: //down
                    facingDir = Direction.Down;
                    offset = new Vector2(0, height);
                    break;
            }
            this.objectName = objectName;
            mySwitchObject = GameManager.ObjectManager.GetObjectByName(objectName);
            activationNode = null;
        }
        #region UPDATE
        public override void Update(GameTime gametime)
        {
            if (activationNode == null)
            {
                activationNode = GameManager.navigationMesh.GetNode(CenterPoint + offset, facingDir, false);
                if (activationNode != null)
                {
                    activationNode.bIsOccupied = true;
                    activationNode.bPermaOccupied = true;
                    activationNode.myOccupants.Add(this);
                }
            }
            if (bEnabled)
            {
                myAnimations.SetAnimation("Glow");
            }
            else
            {
                myAnimations.SetAnimation("Dark");
            }
            if (mySwitchObject == null)
            {
                mySwitchObject = GameManager.ObjectManager.GetObjectByName(objectName);
            }
            base.Update(gametime);
        }
        #endregion
        #region LASER COLLISION
        public override void LaserCollision(Direction CollisionDir, bool direct)
        {
            if (!bEnabled)
            {
                bEnabled = true;
                GameManager.ObjectManager.VisualizeObjectsByName(objectName, true);           
                LaserSwitchOnEffect.CreateEffect(null,CenterPoint);
                StringEventManager.PostEvent(name);
            }
        }
        #endregion
    }
}
