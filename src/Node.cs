#region File Description
//-----------------------------------------------------------------------------
// Node.cs
//-----------------------------------------------------------------------------
#endregion
#region Using Statements

using System.Collections.Generic;


using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

#endregion
namespace Crystal_Hunters
{
    /// <summary>
    /// A position with links to other nodes, plus occupancy flags and the actors placed on it.
    /// </summary>
    class Node
    {
        public Vector2 myPosition;
        public List<Node> myConnections;
        //if is occupied will only stop placements, doesn't matter who is there
        public bool bIsOccupied;
        public bool bPermaOccupied;
        public List<Actor> myOccupants;
        public bool isChecked;
        /// <summary>
        /// Leaves every field at its default: both lists are null and all flags are false, so a
        /// caller must assign myConnections and myOccupants before adding to them.
        /// </summary>
        public Node()
        {

        }
    }
}
