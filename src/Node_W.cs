/*
 * Graph nodes that record which actors stand on them, plus a small result record for collision
 * queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
  class Node_W
  {
    public Vector2 myPosition;
    public Vector2 tilePosition;
    public List<Node_W> myConnections;
    public bool bIsOccupied;
    public bool bPermaOccupied;
    public List<Actor> myOccupants;
    public bool bisChecked;
    public bool bIsDead;

    /// <summary>
    /// A dead node refuses occupants and returns false, and a ninth occupant throws. myOccupants
    /// must be assigned before this method or Reset is called.
    /// </summary>
    public bool Occupy(Actor toOccupy)
    {
      bool occupied = false;
      if (!bIsDead)
      {
        bIsOccupied = true;
        occupied = true;
        if (myOccupants.Count < 8)
          myOccupants.Add(toOccupy);
        else
          throw new Exception("Too many occupants on a single node!");
      }
      return occupied;
    }

    /// <summary>
    /// Leaves the node dead, so Occupy fails until Activate is called.
    /// </summary>
    public void Reset()
    {
      bIsOccupied = false;
      myOccupants.Clear();
      bIsDead = true;
    }
    public void Activate()
    {
      bIsDead = false;
    }
  }

  class CollisionInfo_W
  {
    public bool Collision;
    public Actor CollidedWith;
    public Node_W NodeCollided;

    /// <summary>
    /// Defaults to no collision, with no actor and no node.
    /// </summary>
    public CollisionInfo_W()
    {
      Collision = false;
      CollidedWith = null;
      NodeCollided = null;
    }
  }


}
