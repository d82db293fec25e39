using System.Collections.Generic;
using Microsoft.Xna.Framework;


namespace Crystal_Hunters.Classes
{
  enum MoveState
  {
    WAITING = 0, MOVING = 1
  }
  enum MoveRequest
  {
    NONE = -1, MOVE_LEFT = 0, MOVE_RIGHT = 1, MOVE_UP = 2, MOVE_DOWN = 3
  }
  /// <summary>
  /// Tracks the 3x3 block of navigation nodes an entity covers, its center node and the eight nodes
  /// around it, plus at most one pending move.
  /// </summary>
  class GridEntity
  {
    private List<Node_W> nodes;

    private MoveRequest currentRequest;

    private MoveState currentState;

    /// <summary>
    /// Determines The Position Of Nodes The Grid Entity Occupies. Requires A Valid Vector2 Position. 
    /// </summary>
    /// <param name="position"></param>
    public GridEntity(Vector2 position)
    {
      // Nodes are looked up 16 units apart around position. For position (48,48) the corners are
      // (32,32) and (64,64). Slot order must match GridPos and the edge slots 1, 3, 5 and 7 that
      // RequestMove reads.
      nodes = new List<Node_W>();
      currentRequest = MoveRequest.NONE;
      currentState = MoveState.WAITING;
      //Slot 0 - Up Left
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X - 16, position.Y - 16));
      //Slot 1 - Up Center
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X, position.Y - 16));
      //Slot 2 - Up Right
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X + 16, position.Y - 16));
      //Slot 3 - Center Left
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X - 16, position.Y));
      //Slot 4 - Center Center
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X, position.Y));
      //Slot 5 - Center Right
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X + 16, position.Y));
      //Slot 6 - Down Left
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X - 16, position.Y + 16));
      //Slot 7 - Down Center
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X, position.Y + 16));
      //Slot 8 - Down Right
      nodes.Add(GameManager.navigationMesh.GetNodeAtPosition(position.X + 16, position.Y + 16));
    }//*******************END OF CONSTRUCTOR**********************

    /// <summary>
    /// Update The Entity Logic
    /// </summary>
    /// <param name="gametime"></param>
    public void Update(GameTime gametime)
    {
      // A request is only still set here if RequestMove accepted it, because rejected requests are
      // cleared back to NONE.
      if (currentRequest != MoveRequest.NONE)
      {
        // All nine nodes step the same way. A node with no connection in that direction keeps its
        // current node.
        for (int a = 0; a < nodes.Count; ++a)
        {
          // myConnections is indexed 0 up, 1 right, 2 down, 3 left.
          switch (currentRequest)
          {
            case MoveRequest.MOVE_DOWN:
              nodes[a] = nodes[a].myConnections[2] ?? nodes[a];
              break;
            case MoveRequest.MOVE_LEFT:
              nodes[a] = nodes[a].myConnections[3] ?? nodes[a];
              break;
            case MoveRequest.MOVE_RIGHT:
              nodes[a] = nodes[a].myConnections[1] ?? nodes[a];
              break;
            case MoveRequest.MOVE_UP:
              nodes[a] = nodes[a].myConnections[0] ?? nodes[a];
              break;
            default:
              break;
          }
        }                
        // One accepted request moves the block exactly one node, then the entity is ready for the
        // next request.
        currentRequest = MoveRequest.NONE;
        currentState = MoveState.WAITING;
      }
    }//*******************END OF UPDATE**********************
    /// <summary>
    /// A Move Request That Must Be Honored Unless The Node Is Occupied.
    /// </summary>
    /// <param name="request"></param>
    public bool RequestMove(MoveRequest request)
    {
      bool wasAccepted = false;
      // While MOVING, requests are ignored and false is returned. The pending move stays as it
      // was.
      if (currentState == MoveState.WAITING)
      {
        currentRequest = request;
        switch (currentRequest)
        {
          case MoveRequest.MOVE_DOWN:
            // A move is accepted only when the edge node on that side has exactly one occupant.
            // Zero or two or more occupants reject it.
            if (nodes[7].myOccupants.Count == 1)
            {
              currentState = MoveState.MOVING;
            }
            break;
          case MoveRequest.MOVE_LEFT:
            if (nodes[3].myOccupants.Count == 1)
            {
              currentState = MoveState.MOVING;
            }
            break;
          case MoveRequest.MOVE_RIGHT:
            if (nodes[5].myOccupants.Count == 1)
            {
              currentState = MoveState.MOVING;
            }
            break;
          case MoveRequest.MOVE_UP:
            if (nodes[1].myOccupants.Count == 1)
            {
              currentState = MoveState.MOVING;
            }
            break;
        }
        // NONE or any unlisted value never reaches MOVING, so it is always rejected.
        wasAccepted = currentState == MoveState.MOVING;
        if (!wasAccepted)
          currentRequest = MoveRequest.NONE;
      }
       
      return wasAccepted;
    }//*******************END OF REQUEST MOVE**********************
  }
}
