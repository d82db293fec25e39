using System.Collections.Generic;
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    /// <summary>
    /// A grid of nodes at half-tile spacing, built from walkable tiles, used for occupancy,
    /// blocking and ray-cast checks, and debug drawing.
    /// </summary>
    class NodeMesh
    {
        /// <summary>
        /// Kept in creation order, row by row. Every lookup scans the whole list.
        /// </summary>
        private List<Node> nodeList;

        private int nodeSize;

        private Color OpenColor, OccupiedColor, ConnectionColor, CheckedColor;

        private int mapHeight, mapWidth; //dictates how many nodes should be created

        public NodeMesh()
        {
            nodeList = new List<Node>();

            //create the colors to visualize the nodes when debugging
            OpenColor = new Color(27, 222, 44);
            OccupiedColor = new Color(0, 0, 0);
            ConnectionColor = new Color(50, 50, 239);
            CheckedColor = Color.Azure;
        }

        /// <summary>
        /// Initializes the node mesh with the height and width based on the number of tiles in the tilemap
        /// </summary>
        /// <param name="tilemap"></param>
        public void InitNodeMesh(TileMap tilemap)
        {
            // A null tilemap leaves the current mesh unchanged. Clearing first matters because
            // ProcessNeighbors matches by position and would otherwise link new nodes to old ones.
            // nodeSize uses integer division, so an odd TileSize such as 33 gives 16, and edge
            // nodes no longer line up with tile edges.
            if (tilemap != null)
            {
                //create vars to store copies of the map width and height
                mapWidth = tilemap.numTilesWidth * 2;
                mapHeight = tilemap.numTilesHeight * 2;

                //Clear out the list (just in case it was populated already)
                nodeList.Clear();

                //get the node size
                nodeSize = tilemap.TileSize / 2;

                //iterate through the tilemap
                ConstructNodeMesh(tilemap);
            }
        }

        /// <summary>
        /// Create a node at a position and initialize it (and provide the connections to x and y nodes if they exist)
        /// </summary>
        /// <param name="nodeX"></param>
        /// <param name="nodeY"></param>
        private void CreateNode(int nodeX, int nodeY)
        {
            //create anew node
            Node newNode = new Node();

            //prepare the node's four connections and occupants
            newNode.myConnections = new List<Node>(4);
            // The list above only has capacity 4. The four null slots added below are required
            // because ProcessNeighbors and every lookup index slots 0-3 directly, and indexing an
            // empty list would throw.
            newNode.myOccupants = new List<Actor>();

            //add empty connections
            newNode.myConnections.Add(null); //north
            newNode.myConnections.Add(null); //east
            newNode.myConnections.Add(null); //south
            newNode.myConnections.Add(null); //west

            //it won't be occupied
            newNode.bIsOccupied = false;

            //has it been checked
            newNode.isChecked = false;

            //position it at its spot in the mesh
            newNode.myPosition = new Vector2(nodeX * nodeSize, nodeY * nodeSize);

            //go to its surrounding nodes and AND then back to it
            ProcessNeighbors(newNode);

            //the node should be full initialized
            //add it to the list
            nodeList.Add(newNode);
        }

        /// <summary>
        /// Check if any neighboring nodes exist and connect the given node to them if they do
        /// </summary>
        /// <param name="newNode"></param>
        private void ProcessNeighbors(Node newNode)
        {
            Vector2 ConnectionPosition = newNode.myPosition;
            ConnectionPosition.Y -= nodeSize;
            // Slots 0-3 are north, east, south, west, and each link is written on both nodes so
            // connections stay symmetric. Nodes are created row by row, left to right, so during
            // construction only the north and west scans can match. Each scan covers the whole
            // list, so building the mesh is quadratic in node count.
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].myPosition == ConnectionPosition)
                {
                    //then there is a node to the north of us
                    newNode.myConnections[0] = nodeList[i];//assign newNode's north connection
                    if (nodeList[i].myConnections[2] != newNode)
                        nodeList[i].myConnections[2] = newNode;
                }
            }

            ConnectionPosition = newNode.myPosition;
            ConnectionPosition.X += nodeSize;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].myPosition == ConnectionPosition)
                {
                    //then there is a node to the east of us
                    newNode.myConnections[1] = nodeList[i];//assign newNode's east connection
                    if (nodeList[i].myConnections[3] != newNode)
                        nodeList[i].myConnections[3] = newNode;
                }
            }

            ConnectionPosition = newNode.myPosition;
            ConnectionPosition.Y += nodeSize;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].myPosition == ConnectionPosition)
                {
                    //then there is a node to the south of us
                    newNode.myConnections[2] = nodeList[i];//assign newNode's south connection
                    if (nodeList[i].myConnections[0] != newNode)
                        nodeList[i].myConnections[0] = newNode;
                }
            }

            ConnectionPosition = newNode.myPosition;
            ConnectionPosition.X -= nodeSize;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList[i].myPosition == ConnectionPosition)
                {
                    //then there is a node to the west of us
                    newNode.myConnections[3] = nodeList[i];//assign newNode's west connection
                    if (nodeList[i].myConnections[1] != newNode)
                        nodeList[i].myConnections[1] = newNode;
                }
            }
        }

        private void ConstructNodeMesh(TileMap tilemap)
        {
            //create counters for nodes
            int NodeColCounter, NodeRowCounter;
            NodeColCounter = NodeRowCounter = 0;

            //a counter to store where the current row started
            int CurrentRowStartIndex = 0;

            //for data in tiledata
            for (int i = 0; i < tilemap.TileData[0].Length; )
            {
                if (tilemap.TileData[0][i].Walkable)
                {
                    //on an even column, the tile to the left must be walkable too
                    if (NodeColCounter % 2 == 0 && NodeColCounter != 0 ? tilemap.TileData[0][i - 1].Walkable : true)
                        //on an even column and row, the tiles to the left, above and above-left must be walkable too
                        if (NodeColCounter % 2 == 0 && NodeRowCounter % 2 == 0 && NodeColCounter != 0 && NodeRowCounter != 0 && i - tilemap.numTilesWidth - 1 >= 0 ? tilemap.TileData[0][i - 1].Walkable && tilemap.TileData[0][i - tilemap.numTilesWidth].Walkable && tilemap.TileData[0][i - tilemap.numTilesWidth - 1].Walkable : true)
                            //on an even row, the tile above must be walkable too
                            if (NodeRowCounter % 2 == 0 && i != 0 && NodeRowCounter != 0 ? tilemap.TileData[0][i - tilemap.numTilesWidth].Walkable : true)
                                //then create it at NodeRowCounter, NodeColCounter
                                CreateNode(NodeColCounter, NodeRowCounter);
                }

                //incriment NodeCounter
                NodeColCounter++;

                //if nodeCounter % 2 == 0, we should increase i by 1
                if (NodeColCounter % 2 == 0)
                    i++;

                //we also want to reset NodeCounter if we have hit the maximum number (which is double the map width)
                if (NodeColCounter > tilemap.numTilesWidth * 2 - 1)
                {
                    NodeRowCounter++;
                    NodeColCounter = 0;

                    // An odd row rewinds i to the start of the tile row just used, so the second
                    // node row reads the same tiles. An even row keeps i, which has already moved
                    // one full tile row ahead. The loop ends once the last even row leaves i at
                    // TileData[0].Length.
                    if (NodeRowCounter % 2 == 1)
                    {
                        //set i equal to the start of the current row
                        i = CurrentRowStartIndex;
                    }
                    else
                    {
                        CurrentRowStartIndex = i;
                    }
                }

            }

        }

        /// <summary>
        /// Returns the Node (based on an actor - and the direction that its facing the node) that they're facing and 
        /// standing in
        /// </summary>
        /// <param name="position"></param>
        /// <param name="castDir"></param>
        /// <param name="insideObject"></param>
        /// <returns></returns>
        public Node GetNode(Vector2 position, Direction castDir, bool insideObject)
        {
            Node toReturn = null;

            //Create a rectangle where you are and the surrounding area
            Rectangle NodeBounds = new Rectangle((int)position.X - 8, (int)position.Y - 8, 16, 16);

            for(int i = 0; i < nodeList.Count; ++i)
            {
                //if we are inside the object, look two nodes ahead in the direction we are casting
                if (insideObject)
                {
                    // With insideObject, the result is two nodes ahead in castDir from the first
                    // in-range node that has a neighbor that way. The second step can be null.
                    // (int)castDir indexes myConnections, so Direction values must line up with
                    // slots 0-3 as north, east, south, west.
                    if (!NodeBounds.Contains((int)nodeList[i].myPosition.X, (int)nodeList[i].myPosition.Y) || nodeList[i].myConnections[(int)castDir] == null)
                        continue;

                    toReturn = nodeList[i].myConnections[(int)castDir].myConnections[(int)castDir];
                    break;
                }

                // Without insideObject the loop does not break, so the last node in range wins,
                // while GetNodeAtPosition takes the first.
                if (NodeBounds.Contains((int)nodeList[i].myPosition.X, (int)nodeList[i].myPosition.Y))
                {
                    toReturn = nodeList[i];
                }
            }

            //return the node we found
            return toReturn;
        }

        /// <summary>
        /// Gets a node at a specific position
        /// *** Normally used with getting the correct node when we get a position (i.e. calling set(x, y) to set position)
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public Node GetNodeAtPosition(float X, float Y)
        {
            Node toReturn = null;

            // The int casts truncate toward zero. For example, (40.9, 23) gives x 32..47 and y
            // 15..30, which holds the node at (32, 16) when nodeSize is 16. Returns the first node
            // in list order, or null when no walkable node lies in range.
            Rectangle NodeBounds = new Rectangle((int)X - 8, (int)Y - 8, 16, 16);

            for (int i = 0; i < nodeList.Count; i++)
            {

                if (NodeBounds.Contains((int)nodeList[i].myPosition.X, (int)nodeList[i].myPosition.Y))
                {
                    toReturn = nodeList[i];
                    break;
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Gets a node at a specific position
        /// *** Normally used with getting the correct node when we get a position (i.e. calling set(x, y) to set position)
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public Node GetNodeAtPosition(Vector2 position)
        {
            return GetNodeAtPosition(position.X, position.Y);
        }

        /// <summary>
        /// An actor occupies its own node plus its four direct neighbors. Nothing removes
        /// duplicates, so occupying again before ResetOccupancy lists the actor twice in those
        /// nodes.
        /// </summary>
        public void OccupyTile(Actor toCheck)
        {
            //get the node where the person was standing
            Node NodeStandingIn = GetNodeAtPosition(toCheck.CenterPoint);

            //mark the surrounding connections as occupied
            if (NodeStandingIn != null)
            {
                //mark the left
                if (NodeStandingIn.myConnections[3] != null)
                {
                    NodeStandingIn.myConnections[3].bIsOccupied = true;
                    NodeStandingIn.myConnections[3].myOccupants.Add(toCheck);
                }

                //mark the right
                if (NodeStandingIn.myConnections[1] != null)
                {
                    NodeStandingIn.myConnections[1].bIsOccupied = true;
                    NodeStandingIn.myConnections[1].myOccupants.Add(toCheck);
                }

                //mark the Top
                if (NodeStandingIn.myConnections[0] != null)
                {
                    NodeStandingIn.myConnections[0].bIsOccupied = true;
                    NodeStandingIn.myConnections[0].myOccupants.Add(toCheck);
                }

                if (NodeStandingIn.myConnections[2] != null)
                {
                    NodeStandingIn.myConnections[2].bIsOccupied = true;
                    NodeStandingIn.myConnections[2].myOccupants.Add(toCheck);
                }

                NodeStandingIn.bIsOccupied = true;
                NodeStandingIn.myOccupants.Add(toCheck);
            }
            
        }

        public void ResetOccupancy()
        {
            // Only flagged nodes are cleared. This holds because OccupyTile always sets
            // bIsOccupied whenever it adds an occupant.
            for (int i = 0; i < nodeList.Count; i++)
            {
                if(nodeList[i].bIsOccupied)
                {
                    nodeList[i].bIsOccupied = false;
                    nodeList[i].myOccupants.Clear();
                }
            }
        }

        public CollisionInfo CheckBlockIn(Actor toCheck, Direction castDir)
        {
            CollisionInfo toSend = new CollisionInfo();

            Vector2 npcCenter = toCheck.CenterPoint;

            // Shifts one node spacing (16 pixels when nodeSize is 16) toward castDir. Any other
            // Direction value leaves the center unchanged.
            switch (castDir)
            {
                case Direction.Up:
                    npcCenter.Y -= 16;
                    break;
                case Direction.Down:
                    npcCenter.Y += 16;
                    break;
                case Direction.Left:
                    npcCenter.X -= 16;
                    break;
                case Direction.Right:
                    npcCenter.X += 16;
                    break;
            }

            //(PROCESS) check the node directly in front of the NPC
            Node currentNode = GetNodeAtPosition(npcCenter);

            //if we are actually facing anything, check inside of it
            if (currentNode != null)
            {
                //check to make sure we actually hit another actor (and not just the tile behind them)
                if (currentNode.myOccupants.Count > 1)
                {
                    // With the 16-pixel step, the node ahead is one of the actor's own occupied
                    // neighbors, so a count above 1 means another actor is there too. CollidedWith
                    // is rewritten for each other occupant, so it can name one while Collision is
                    // false. The loop stops at the first collidable one.
                    for (int i = 0; i < currentNode.myOccupants.Count; i++)
                    {
                        //if our occupant is not us, we found the other actor
                        if (currentNode.myOccupants[i] != toCheck)
                        {
                            //if the other occupant is collidable, send back that we collided
                            toSend.Collision = currentNode.myOccupants[i].IsCollidable(toCheck);
                            toSend.CollidedWith = currentNode.myOccupants[i];
                            if (toSend.Collision)
                                break;
                        }
                    }
                }
            }
            else
            {
                //we must have hit a wall, or have otherwise collided with the level mesh
                toSend.Collision = true;
            }

            return toSend; //return the collision info

        }

        //call this method if the actor has velocity 0 in both the x and y directions
        public void CheckStuck(Actor toCheck)
        {
            //get the node this actor should be in (this is only to be called when the actor is exactly in the node, so centerpoint should be good)
            Node Standing = GetNodeAtPosition(toCheck.CenterPoint);

            //if there are collisions and we have no velocity, see if we can do anything about it
            if (Standing.myOccupants.Count > 1 && toCheck.Velocity.X == 0 && toCheck.Velocity.Y == 0)
            {
                //iterate through the occupants and check if they are blocks or crystal defenders - if they are not, return
                for(int i = 0; i < Standing.myOccupants.Count; i++)
                {
                    //if you are a block or a defender or a player, don't do anything (the collision has already been resolved)
                    if (Standing.myOccupants[i] != toCheck &&  (Standing.myOccupants[i].type != CH_Type.MovableBlock && Standing.myOccupants[i].type != CH_Type.CrystalDefender && Standing.myOccupants[i].type != CH_Type.Player &&  Standing.myOccupants[i].type != CH_Type.CrystalMirror)) 
                            return;

                    //if you are a defender, and you are dead (not collidable)
                    if(Standing.myOccupants[i].type == CH_Type.CrystalDefender && !Standing.myOccupants[i].bIsCollidable)
                        //then return to show that there is no sticking
                        return;
                }

                //we know that something is being stuck on us and we need to do something about it.

                if (Standing.myConnections[3] != null && Standing.myConnections[1] != null)
                {
                    // Reached only when every other occupant is a MovableBlock, CrystalDefender,
                    // Player or CrystalMirror, and no CrystalDefender met is non-collidable. A
                    // count of 1 on a neighbor means only toCheck is there, since its own
                    // occupancy covers all four neighbors. The actor is pushed 16 pixels away from
                    // the crowded side. The vertical pair is tried only if neither horizontal case
                    // applied.
                    if (Standing.myConnections[3].myOccupants.Count > 1 && Standing.myConnections[1].myOccupants.Count == 1)
                    {
                        toCheck.Position.X += 16;
                        return;
                    }
                    if (Standing.myConnections[3].myOccupants.Count == 1 && Standing.myConnections[1].myOccupants.Count > 1)
                    {
                        toCheck.Position.X -= 16;
                        return;
                    }
                }

                if (Standing.myConnections[0] != null && Standing.myConnections[2] != null)
                {
                    if (Standing.myConnections[0].myOccupants.Count == 1 && Standing.myConnections[2].myOccupants.Count > 1)
                    {
                        toCheck.Position.Y -= 16;
                        return;
                    }
                    if (Standing.myConnections[0].myOccupants.Count > 1 && Standing.myConnections[2].myOccupants.Count == 1)
                        toCheck.Position.Y += 16;
                }

            }

        }

        /// <summary>
        /// This method is called to check if we are pinned on a side at a certain velocity
        /// </summary>
        /// <param name="mainOccupant"></param>
        /// <param name="position"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool CheckSide(Actor mainOccupant, Vector2 position, Direction dir)
        {
            // For Left and Right, front is the side node's north neighbor and behind its south
            // one. For Up and Down, front is west and behind is east. When the side node is
            // missing or has no connection toward dir, front and behind stay at the node at
            // position.
            bool isPinned = false;

            // These are speed thresholds. Left and Right set Y to 1 and leave X at 0; Up and Down
            // do the reverse. Because one threshold is 0, the front test holds for every moving
            // other occupant. The behind test holds when the speed along dir's axis is 0 or the
            // speed along the other axis is at most 1.
            Vector2 velocity = new Vector2(0, 0);

            Node toCheck = GetNodeAtPosition(position);

            //three nodes to compare
            Node NodeToSide, NodeInFront, NodeBehind;
            NodeInFront = NodeBehind = NodeToSide = toCheck;

            //acquire the nodes on the given side
            switch (dir)
            {
                case Direction.Left:
                    velocity.Y = 1;

                    NodeToSide = GetNodeAtPosition(position.X - 16, position.Y);

                    if (NodeToSide != null && NodeToSide.myConnections[3] != null)
                    {
                        NodeInFront = NodeToSide.myConnections[0];

                        //if the connection is null, account for connections that may be one size larger
                        if (NodeInFront == null)
                        {
                            // When the side node has no neighbor that way, the node one further
                            // out in dir supplies it, covering a gap of one node.
                            NodeInFront = NodeToSide.myConnections[3].myConnections[0];
                        }

                        NodeBehind = NodeToSide.myConnections[2];
                        if (NodeBehind == null)
                        {
                            NodeBehind = NodeToSide.myConnections[3].myConnections[2];
                        }
                    }
                    break;
                case Direction.Right:
                    velocity.Y = 1;

                    NodeToSide = GetNodeAtPosition(position.X + 16, position.Y);

                    if (NodeToSide != null && NodeToSide.myConnections[1] != null)
                    {

                        NodeInFront = NodeToSide.myConnections[0];

                        //if the connection is null, account for connections that may be one size larger
                        if (NodeInFront == null)
                        {
                            NodeInFront = NodeToSide.myConnections[1].myConnections[0];
                        }

                        NodeBehind = NodeToSide.myConnections[2];
                        if (NodeBehind == null)
                        {
                            NodeBehind = NodeToSide.myConnections[1].myConnections[2];
                        }
                    }

                    break;
                case Direction.Up:
                    velocity.X = 1;
                    NodeToSide = GetNodeAtPosition(position.X, position.Y - 16);

                    if (NodeToSide != null && NodeToSide.myConnections[0] != null)
                    {

                        NodeInFront = NodeToSide.myConnections[3];

                        //if the connection is null, account for connections that may be one size larger
                        if (NodeInFront == null)
                        {
                            NodeInFront = NodeToSide.myConnections[0].myConnections[3];
                        }

                        NodeBehind = NodeToSide.myConnections[1];
                        if (NodeBehind == null)
                        {
                            NodeBehind = NodeToSide.myConnections[0].myConnections[1];
                        }
                    }
                    break;
                case Direction.Down:
                    velocity.X = 1;
                    NodeToSide = GetNodeAtPosition(position.X, position.Y + 16);

                    if (NodeToSide != null && NodeToSide.myConnections[2] != null)
                    {

                        NodeInFront = NodeToSide.myConnections[3];

                        //if the connection is null, account for connections that may be one size larger
                        if (NodeInFront == null)
                        {
                            NodeInFront = NodeToSide.myConnections[2].myConnections[3];
                        }

                        NodeBehind = NodeToSide.myConnections[1];
                        if (NodeBehind == null)
                        {
                            NodeBehind = NodeToSide.myConnections[2].myConnections[1];
                        }
                    }
                    break;
            }

            //so we are sure that they are not precisely inline in the nodes
            int numNoExist = 0;

            //check if node in front has blockage
            if (NodeInFront != null)
            {
                for (int i = 0; i < NodeInFront.myOccupants.Count; i++)
                {
                    if (NodeInFront.myOccupants[i] != mainOccupant)
                    {
                        // A stationary other occupant ends the scan of this node, so occupants
                        // listed after it are not examined.
                        if (NodeInFront.myOccupants[i].Velocity.X == 0 && NodeInFront.myOccupants[i].Velocity.Y == 0)
                            break;

                        if (Math.Abs(NodeInFront.myOccupants[i].Velocity.X) >= velocity.X || Math.Abs(NodeInFront.myOccupants[i].Velocity.Y) >= velocity.Y)
                        {
                            isPinned = true;
                        }
                    }
                }
            }
            else
            {
                numNoExist++;
            }
  
            //check if node to the side has blockage
            if (NodeToSide != null)
            {
                for (int i = 0; i < NodeToSide.myOccupants.Count; i++)
                {
                    // Here the stationary test comes before the self test, so a stationary
                    // mainOccupant also ends the scan.
                    if (NodeToSide.myOccupants[i].Velocity.X == 0 && NodeToSide.myOccupants[i].Velocity.Y == 0)
                        break;

                    if (NodeToSide.myOccupants[i] != mainOccupant)
                    {
                        isPinned = true;
                    }
                }
            }
            else
            {
                numNoExist++;
            }

            //check if node behind has blockage
            if (NodeBehind != null)
            {
                for (int i = 0; i < NodeBehind.myOccupants.Count; i++)
                {
                    if (NodeBehind.myOccupants[i] != mainOccupant)
                    {
                        if (NodeBehind.myOccupants[i].Velocity.X == 0 && NodeBehind.myOccupants[i].Velocity.Y == 0)
                            break;

                        if (Math.Abs(NodeBehind.myOccupants[i].Velocity.X) <= velocity.X || Math.Abs(NodeBehind.myOccupants[i].Velocity.Y) <= velocity.Y)
                        {
                            isPinned = true;
                        }
                    }
                }
            }
            else
            {
                numNoExist++;
            }

            //if none of the nodes exist, we have gone out of bounce
            if (numNoExist == 3)
            { 
                // All three are null only when both the side lookup and the lookup at position
                // found nothing, since front and behind start from the node at position.
                isPinned = true;
            }

            //return result as to whether or not we have been pinned
            return isPinned;
        }

        /// <summary>
        /// Walks from GetNode's start node along castDir until a node holds an occupant that is
        /// collidable, not see-through and not in IgnoreList. Running off the mesh, including a
        /// null start node, reports Collision with no CollidedWith. In that case NodeCollided is
        /// the last node visited, or null if none was visited.
        /// </summary>
        public CollisionInfo RayCastCollision(Vector2 position, Direction castDir, bool insideObject, List<Actor> IgnoreList)
        {
            //create our collision info
            CollisionInfo toSend = new CollisionInfo();

            //get the node that they would see (based on where they are standing and the direction they are facing)
            Node toCheck = GetNode(position, castDir, insideObject);


            //while the node returned doesn't equal null
            while (toCheck != null)
            {
                // The isChecked marks feed the debug draw. Draw clears them every frame.
                toSend.NodeCollided = toCheck;

                //mark the node we're looking at as has been checked
                toCheck.isChecked = true;

                // Both ignore counters restart for each node. numIgnored reaches the occupant
                // count only at the last occupant when all are ignored, and that occupant is
                // skipped either way.
                int numIgnored = 0;
                bool bIsIgnored = false;

                //if the node is occupied, do some checks to see if things are collidable
                if (toCheck.bIsOccupied)
                {

                    for (int i = 0; i < toCheck.myOccupants.Count; ++i)
                    {
                        bIsIgnored = false;

                        if (IgnoreList != null)
                        {
                            //compare occupants to ignore list
                            for (int j = 0; j < IgnoreList.Count; j++)
                            {
                                if (toCheck.myOccupants[i] == IgnoreList[j])
                                {
                                    numIgnored++;
                                    bIsIgnored = true;
                                    break;
                                }
                            }

                            //if this node is entirely and only occupied by ignored items, break
                            if (numIgnored == toCheck.myOccupants.Count)
                                break;
                        }


                        //if the actor is collidable, send back the collision info + break (assuming that it is not in the ignore list)
                        if (toCheck.myOccupants[i].bIsCollidable && !toCheck.myOccupants[i].bIsSeeThrough && !bIsIgnored)
                        {
                            toSend.Collision = true;
                            toSend.CollidedWith = toCheck.myOccupants[i];
                            break;
                        }
                    }

                    //break if we found something
                    if (toSend.CollidedWith != null)
                        break;

                }

                //iterate to our next road block
                toCheck = toCheck.myConnections[(int)castDir];
            }

            //if we ran off the end of the mesh, we hit a wall
            if (toCheck == null)
            {
                toSend.Collision = true;
            }

            //return said data
            return toSend;
        }

        /// <summary>
        /// *** Override *** Will just return if you even collided with an object
        /// </summary>
        /// <param name="position"></param>
        /// <param name="castDir"></param>
        /// <returns></returns>
        public CollisionInfo RayCastCollision(Vector2 position, Direction castDir)
        {
            // Passes insideObject as true, so the ray starts two nodes ahead of the node found at
            // position.
            return RayCastCollision(position, castDir, true, null);
        }

        public void Update(GameTime gametime)
        {

        }

        public void Draw(SpriteBatch SB)
        {
            Vector2 nodePosition = new Vector2(0, 0);

            for (int i = 0; i < nodeList.Count; i ++ )
            {

                if (GameManager.DebugNodeMesh_Nodes)
                {
                    if (nodeList[i].isChecked)
                    {
                        // Each marker is a 4x4 square centered on the node. Checked takes
                        // precedence over occupied, which takes precedence over open.
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), CheckedColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                    }
                    else if (nodeList[i].bIsOccupied)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), OccupiedColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                    }
                    else
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), OpenColor, 0, Vector2.Zero, 1, SpriteEffects.None, 1f);
                    }
                }

                // Cleared every frame even when node drawing is off, so CheckedColor only shows
                // nodes ray-cast since the previous Draw.
                nodeList[i].isChecked = false;

                if (GameManager.DebugNodeMesh_Connections)
                {
                    nodePosition = nodeList[i].myPosition;

                    //for up (draw a red line, vertical)
                    if (nodeList[i].myConnections[0] != null)
                    {
                        // Upward and downward strips are drawn on opposite sides of the node's x
                        // (x-2..x and x..x+2), and right and left strips on opposite sides of y. A
                        // two-way link therefore shows as two parallel strips of different colors.
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodePosition - new Vector2(2, nodeSize)), new Rectangle(0, 0, 2, nodeSize), Color.Red, 0, Vector2.Zero, 1, SpriteEffects.None, .8f);
                    }

                    //for right (draw a green line, horizontal)
                    if(nodeList[i].myConnections[1] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodePosition - new Vector2(0, 2)), new Rectangle(0, 0, nodeSize, 2), Color.Green, 0, Vector2.Zero, 1, SpriteEffects.None, .8f);
                    }

                    //for down (draw a blue line, vertical)
                    if(nodeList[i].myConnections[2] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodePosition), new Rectangle(0, 0, 2, nodeSize), Color.Blue, 0, Vector2.Zero, 1, SpriteEffects.None, .9f);
                    }

                    //for left (draw a orange line, horizontal)
                    if(nodeList[i].myConnections[3] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodePosition - new Vector2(nodeSize, 0)), new Rectangle(0, 0, nodeSize, 2), Color.Orange, 0, Vector2.Zero, 1, SpriteEffects.None, .9f);
                    }

                    
                }

            }
        }
    }

}
