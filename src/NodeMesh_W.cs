using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


/*
 * This is the NodeMesh class. Its purpose is to represent a network of connections between all tiles which can be walked through. 
 * This reduces the amount of calculation time required, as tiles with an object will not contain any connections. Pathfinding through
 * this network will also be much easier.
 * 
 * It also provides information about areas containing multiple occupants.
 * For example: A wall next to a wall, corridors (wider than 1 tile wide)
 */
namespace Crystal_Hunters
{
    /// <summary>
    /// Grid of 51 by 39 nodes, two per tile along each axis, each linked to its four neighbours.
    /// Dead nodes are not walkable; live ones record the actors occupying them.
    /// </summary>
    class NodeMesh_W
    {
        //Mesh List
        List<Node_W> nodeList;

        //Variables
        int nodeSize = 16;
        /// <summary>
        /// Fixed node grid size. The mesh never resizes to the tilemap, so a level must fit within
        /// 51 by 39 nodes.
        /// </summary>
        int mapHeight = 39;
        int mapWidth =51;

        //Debug colours
        Color OpenColor;
        Color OccupiedColor;
        Color ConnectionColor;
        Color CheckedColor;
        Color DeadColor;

        public NodeMesh_W()
        {
            // This is a starting capacity only; the loops add mapWidth * mapHeight = 1989 nodes.
            nodeList = new List<Node_W>(1950);
            // Nodes are created row by row, so a node's index is y * mapWidth + x. GetNodeAtTile
            // and GetNodeAtPosition rely on this, and ProcessNeighbors relies on the rows above
            // already existing.
            for (int y = 0; y < mapHeight; ++y)
            {
                for (int x = 0; x < mapWidth; ++x)
                {
                    
                   CreateNode(x,y);
                   
                }
            }
            OpenColor = Color.Green;
            OccupiedColor = Color.Black;
            ConnectionColor = new Color(50,50,239);
            DeadColor = Color.AntiqueWhite;
            CheckedColor = Color.Azure;
        }

        /// <summary>
        /// Initiate the NodeMesh using the Tilemap formatting.
        /// </summary>
        /// <param name="tilemap"></param>
        public void InitNodeMesh(TileMap tilemap)
        {
            if (tilemap != null)
            {
                // Clears the previous level's node state before the new one is activated. A null
                // tilemap leaves the mesh as it was.
                ResetNodeMesh();
                ConstructNodeMesh(tilemap); //Populate the nodeMesh
            }
        }

        /// <summary>
        /// Wipes all nodes, use this when loading a new level.
        /// </summary>
        void ResetNodeMesh()
        {
            for (int i = 0; i < nodeList.Count; ++i )
            {
                nodeList[i].Reset();
            }
        }

        /// <summary>
        /// Returns a node at the provided tile coordiate.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        Node_W GetNodeAtTile(int x, int y)
        {
            // Only the upper bound is checked. x and y must not be negative, and an x past the row
            // end lands on the following row.
            int index = y*mapWidth + x;
            Node_W toRet = null;
            if (index < nodeList.Count)
            {
                toRet = nodeList[index];
            }
            return (toRet);
        }

        /// <summary>
        /// Creates a new Node at the given tile coordinate.
        /// </summary>
        /// <param name="nodeX"></param>
        /// <param name="nodeY"></param>
        void CreateNode(int nodeX, int nodeY)
        {
            Node_W newNode = new Node_W();
            newNode.myConnections = new List<Node_W>(4);
            newNode.myOccupants = new List<Actor>(4);
            // Slot order must match the integer values of Direction. Other methods index this list
            // with (int)Direction, while ProcessNeighbors uses 0 to 3 directly.
            newNode.myConnections.Add(null); //Space for Up
            newNode.myConnections.Add(null); //Space for Right
            newNode.myConnections.Add(null); //Space for Down
            newNode.myConnections.Add(null); //Space for Left
            newNode.bIsOccupied = false;
            newNode.bisChecked = false;
            // Every node starts dead, meaning not walkable; only ConstructNodeMesh activates the
            // walkable ones.
            newNode.bIsDead = true;
            newNode.myPosition = new Vector2(nodeX * nodeSize, nodeY * nodeSize);
            newNode.tilePosition = new Vector2(nodeX, nodeY);
            // This must run before the Add below. At this point only nodes above and to the left
            // exist, so only those links are made here; the back-link fills that earlier node's
            // Down or Right slot. Right and Down lookups return null because their index is at or
            // past nodeList.Count. This also keeps the last column from linking to the start of
            // the next row.
            ProcessNeighbors(newNode);
            nodeList.Add(newNode);

        }
        /// <summary>
        /// Sets a node at the given tile co-ordinate.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        void ActivateNode(int x,int y)
        {
            Node_W theNode = GetNodeAtTile(x, y);
            if (theNode != null)
            {
                theNode.Activate();
            }
        }

        /// <summary>
        /// Checks surrounding neighbors to determine if any nodes there are already active. If they are, the appropriate side is flagged
        /// </summary>
        /// <param name="newNode"></param>
        void ProcessNeighbors(Node_W newNode)
        {
            Node_W tempNode = null;
            int y = (int)newNode.tilePosition.Y;
            int x = (int)newNode.tilePosition.X;
            //Up
            if (y > 0) //No point looking above the top row, it'll be null anyway
            {
                // For node (3, 2) this is index 1 * 51 + 3 = 54; the Left lookup below gives index
                // 104.
                tempNode = GetNodeAtTile(x, y - 1);
                if (tempNode != null)
                {
                    newNode.myConnections[0] = tempNode;
                    if (tempNode.myConnections[2] != newNode) //Check if the target node also has a bidirectional connection back to this node
                    {
                        tempNode.myConnections[2] = newNode;
                    }
                }
            }
            //Right
            if (x < mapWidth)
            {
                tempNode = GetNodeAtTile(x + 1, y);
                if (tempNode != null)
                {
                    newNode.myConnections[1] = tempNode;
                    if (tempNode.myConnections[3] != newNode) //Check if the target node also has a bidirectional connection back to this node
                    {
                        tempNode.myConnections[3] = newNode;
                    }
                }
            }
            //Down
            if (y < mapHeight )
            {
                tempNode = GetNodeAtTile(x, y + 1);
                if (tempNode != null)
                {
                    newNode.myConnections[2] = tempNode;
                    if (tempNode.myConnections[0] != newNode) //Check if the target node also has a bidirectional connection back to this node
                    {
                        tempNode.myConnections[0] = newNode;
                    }
                }
            }
            //Left
            if (x > 0) //No point looking to the left of the line, it'll be null anyway
            {
                tempNode = GetNodeAtTile(x - 1, y);
                if (tempNode != null)
                {
                    newNode.myConnections[3] = tempNode;
                    if (tempNode.myConnections[1] != newNode) //Check if the target node also has a bidirectional connection back to this node
                    {
                        tempNode.myConnections[1] = newNode;
                    }
                }
            }
        }

        /// <summary>
        /// Constructs the NodeMesh by setting all relevant nodes to an active state. An active node represents a position that isn't occupied
        /// by a wall, and can be walked upon. THIS DOES NOT TAKE INTO ACCOUNT PROPS SITTING IN A LOCATION, some logic for that needs to be 
        /// implemented elsewhere.
        /// </summary>
        /// <param name="tilemap"></param>
        void ConstructNodeMesh(TileMap tilemap)
        {
            // Nodes are laid on a grid twice as fine as the tiles. Node (nodeX, nodeY) reads tile
            // tempIndex, which advances once per two nodes across and is rewound so that each tile
            // row serves two node rows.
            int nodeX, nodeY;
            nodeX = nodeY = 0;
            int lineStart = 0;
            int tempIndex = 0;
            //We look at EVERY tile, but skip tile indexes for every second node.
            //e.g. if tilesize is 16, all tile combinations will cycle 0->16, 16->32, 32->48, 48->64. Nodes are 16x16, sitting at each of ther combinations
            while (tempIndex < tilemap.TileData[0].Length)
            {
                // Only tile layer 0 is consulted. A node is activated only if its own tile is
                // walkable and valid. Even node columns and rows also need the neighbouring tiles
                // they border, as tested below. The nodeX != 0 guard in the next test keeps
                // tempIndex - 1 from reaching into the previous tile row.
                if (tilemap.TileData[0][tempIndex].Walkable == true) //We'll need a lot of logic in this if calling neighbor tiles
                {

                    //ridiculous logic check
                    if (((nodeX % 2 == 0) && nodeX != 0)?tilemap.TileData[0][tempIndex - 1].Walkable:true) //Node should be to the right of half the original tile size
                    {
                        // When both node indices are even, the node sits on a tile corner. The
                        // tiles to the left, above and up-left must then all be walkable as well.
                        if (((nodeX % 2 == 0) && (nodeY % 2 == 0) && nodeX != 0 && nodeY != 0 && tempIndex - tilemap.numTilesWidth - 1 >= 0)
                            ? tilemap.TileData[0][tempIndex - 1].Walkable && tilemap.TileData[0][tempIndex - tilemap.numTilesWidth].Walkable
                            && tilemap.TileData[0][tempIndex - tilemap.numTilesWidth - 1].Walkable : true) //Node should be at 1/4 tile size
                        {
                            // Even, non-zero node rows lie on the border with the tile above,
                            // which is numTilesWidth entries back in the row-major tile array.
                            if (((nodeY % 2 == 0) && tempIndex != 0 && nodeY != 0) ? tilemap.TileData[0][tempIndex - tilemap.numTilesWidth].Walkable : true) //Node should be under half the original tile size
                            {
                                if (tilemap.TileData[0][tempIndex].IsValid)
                                {
                                    // ActivateNode uses the mesh's own stride of mapWidth. So 2 *
                                    // numTilesWidth must not exceed 51 and 2 * tile rows must not
                                    // exceed 39. A wider tilemap would wrap onto the next node
                                    // row.
                                    ActivateNode(nodeX, nodeY);
                                }
                            }
                        }
                    }
                }
                ++nodeX;

                if ((nodeX % 2) == 0)
                {
                    ++tempIndex; //Don't double tap this call - It'll skip nodes
                }

                // With numTilesWidth of 3, nodeX runs 0 to 5 while tempIndex walks 0,0,1,1,2,2 and
                // reaches 3 as the row ends. Node row 0 then rewinds to lineStart 0. Node row 1
                // leaves tempIndex at 3, which becomes the new lineStart.
                if (nodeX > tilemap.numTilesWidth * 2 - 1)
                {
                    ++nodeY; //Next line down
                    nodeX = 0; //Return to start of line.
                    if (nodeY % 2 == 1) //We skipped a line, so we need to wind back the tilemap indexes
                    {
                        tempIndex = lineStart;
                    }
                    else //We moved a whole tile, so we need to set our stating indexes
                    {
                        lineStart = tempIndex;
                    }
                }
            }
        }


        /// <summary>
        /// Search the NodeMesh for a node of the appropriate height. castDir is the direction of interest, origin for a lot of
        /// collision calculations
        /// </summary>
        /// <param name="position"></param>
        /// <param name="castDir"></param>
        /// <returns></returns>
        public Node_W GetNode(Vector2 position, Direction castDir,bool insideObject)
        {
            Node_W toRet = null;
            toRet = GetNodeAtPosition(position);
            // Steps two nodes along castDir so the search starts beyond the actor's own footprint,
            // which OccupyTile spreads one node in each direction. This requires the start node
            // and its castDir neighbour to exist.
            if (insideObject)
            {
                if (!toRet.myConnections[(int)castDir].bIsDead)
                {
                    toRet = toRet.myConnections[(int)castDir].myConnections[(int)castDir];
                }
            }
            return (toRet);
        }

        /// <summary>
        /// Find the node that's at the specified X and Y
        /// </summary>
        /// <param name="X"></param>
        /// <param name="Y"></param>
        /// <returns></returns>
        public Node_W GetNodeAtPosition(float X, float Y)
        {
               
            Node_W toRet = null;
            int nodeX = (int)X / nodeSize;
            int nodeY = (int)Y / nodeSize;
            // The cast to int happens before the division and truncates toward zero. A point at
            // (40, 20) gives node (2, 1), index 1 * 51 + 2 = 53. Nothing past index 1988 is
            // returned.
            int nodeIndex = nodeY * mapWidth + nodeX;
            if (nodeIndex < nodeList.Count)
            {
                toRet = nodeList[nodeIndex];
            }
            return (toRet);
        }
        /// <summary>
        /// Find the node that's at the specified position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public Node_W GetNodeAtPosition(Vector2 position)
        {
            // Adding half a node rounds to the nearest node point, since node n sits at n * 16
            // pixels. So x = 23.9 maps to node 1 and x = 24 maps to node 2.
            Node_W toRet = GetNodeAtPosition(position.X+(nodeSize/2), position.Y+(nodeSize/2));
            return(toRet);
        }

        /// <summary>
        /// Flags the Node's occupancy if there is a collidable object in it
        /// </summary>
        /// <param name="toCheck"></param>
        public void OccupyTile(Actor toCheck)
        {
            // An actor occupies the 3 by 3 block of nodes around its centre node. Links are null
            // only along the map border, so the null checks trim the block there. Dead nodes
            // inside the block still get Occupy called.
            Node_W CenterNode=GetNodeAtPosition(toCheck.CenterPoint); //Main node where center point is

            Node_W RightNode = null,LeftNode = null,
                    TopNode = null,DownNode=null,
                    LeftUp = null, RightUp = null,
                    RightDown = null,LeftDown=null;

            if(CenterNode!= null)
                LeftNode=CenterNode.myConnections[(int)Direction.Left];
            
            if (CenterNode != null)
                RightNode=CenterNode.myConnections[(int)Direction.Right];
            
            if (CenterNode != null)
                TopNode=CenterNode.myConnections[(int)Direction.Up];
           
            if (CenterNode != null)
                DownNode=CenterNode.myConnections[(int)Direction.Down];
            
            // Each corner is reached through one orthogonal neighbour only, so a corner is skipped
            // when that neighbour is missing.
            if (LeftNode != null)
                LeftUp=LeftNode.myConnections[(int)Direction.Up];
       
            if (TopNode != null)
                RightUp = TopNode.myConnections[(int)Direction.Right];
        
            if (RightNode != null)
                RightDown=RightNode.myConnections[(int)Direction.Down];
            
            if (DownNode != null)
                LeftDown=DownNode.myConnections[(int)Direction.Left];
           
            //Check for the main nodes. Center and Surrounding Ring
            if (CenterNode != null)
                CenterNode.Occupy(toCheck);
            if (LeftNode != null)
                LeftNode.Occupy(toCheck);
            if (RightNode != null)
                RightNode.Occupy(toCheck);
            if (TopNode != null)
                TopNode.Occupy(toCheck);
            if (DownNode != null)
                DownNode.Occupy(toCheck);
            //Check for the outer ring.
            if (LeftUp != null)
                LeftUp.Occupy(toCheck);
            if (RightUp != null)
                RightUp.Occupy(toCheck);
            if (RightDown != null)
                RightDown.Occupy(toCheck);
            if (LeftDown != null)
                LeftDown.Occupy(toCheck);
        }

        /// <summary>
        /// Resets each Node's occupancy status if it has been flagged.
        /// </summary>
        public void ResetOccupancy()
        {
            // Only nodes flagged occupied have their occupant lists cleared.
            for (int i = 0; i < nodeList.Count; ++i)
            {
                if (nodeList[i].bIsOccupied == true)
                {
                    nodeList[i].bIsOccupied = false;
                    nodeList[i].myOccupants.Clear();
                }
            }
        }

        /// <summary>
        /// Checks to see if the target is blocked in or not
        /// </summary>
        /// <param name="toCheck"></param>
        /// <param name="castDir"></param>
        /// <returns></returns>
        public CollisionInfo_W CheckBlockIn(Actor toCheck, Direction castDir)
        {
            CollisionInfo_W CI = new CollisionInfo_W();
            Vector2 myPos=toCheck.CenterPoint;
            // Probes the node one full node (16 pixels) from the actor's centre in castDir.
            switch (castDir)
            {
                case Direction.Up:
                    myPos.Y-=nodeSize;
                    break;
                case Direction.Down:
                    myPos.Y+=nodeSize;
                    break;
                case Direction.Left:
                    myPos.X-=nodeSize;
                    break;
                case Direction.Right:
                    myPos.X+=nodeSize;
                    break;
            }
            Node_W check = GetNodeAtPosition(myPos);
            if (check.bIsDead == true)
            {
                CI.Collision = true;
            }
            else if (check.myOccupants.Count > 1)
            {
                // Only nodes holding more than one occupant are examined, so a node with a single
                // actor never reports a collision here. CollidedWith is overwritten for each other
                // occupant. When nothing collides, it holds the last one examined, with Collision
                // false.
                for (int i = 0; i < check.myOccupants.Count; ++i)
                {
                    if (check.myOccupants[i] != toCheck)
                    {
                        CI.Collision = check.myOccupants[i].IsCollidable(toCheck);
                        CI.CollidedWith = check.myOccupants[i];
                        if (CI.Collision)
                            break;
                    }
                }
            }
            return (CI);
        }

        public void CheckStuck(Actor toCheck)
        {
            // Requires the centre node and all four of its links to exist.
            Node_W CheckNode = GetNodeAtPosition(toCheck.CenterPoint);
            if (CheckNode.myOccupants.Count > 1) //Multiple people standing in the way. Do something about it.
            {
                // Only a stationary actor is nudged. The nudge is cancelled by any other occupant
                // outside the four listed types, or by a non-collidable CrystalDefender, including
                // toCheck itself.
                if (toCheck.Velocity.X == 0 && toCheck.Velocity.Y == 0)
                {
                    for (int i = 0; i < CheckNode.myOccupants.Count; ++i)
                    {
                        if (CheckNode.myOccupants[i] != toCheck
                            && CheckNode.myOccupants[i].type != CH_Type.MovableBlock
                            && CheckNode.myOccupants[i].type != CH_Type.CrystalDefender
                            && CheckNode.myOccupants[i].type != CH_Type.Player
                            && CheckNode.myOccupants[i].type != CH_Type.CrystalMirror)
                        {
                            return;
                        }
                        if (CheckNode.myOccupants[i].type == CH_Type.CrystalDefender && !CheckNode.myOccupants[i].bIsCollidable)
                        {
                            return;
                        }
                    }
                    // Moves the actor one whole node (16 pixels) toward the side whose neighbour
                    // holds exactly one occupant while the opposite side holds more. Horizontal
                    // nudges win: the vertical test below is reached only when no horizontal move
                    // was made.
                    if (!CheckNode.myConnections[(int)Direction.Left].bIsDead && !CheckNode.myConnections[(int)Direction.Right].bIsDead)
                    {
                        if (CheckNode.myConnections[(int)Direction.Left].myOccupants.Count > 1 && CheckNode.myConnections[(int)Direction.Right].myOccupants.Count == 1)
                        {
                            toCheck.Position.X+=nodeSize;
                            return;
                        }
                        else if (CheckNode.myConnections[(int)Direction.Left].myOccupants.Count == 1 && CheckNode.myConnections[(int)Direction.Right].myOccupants.Count > 1)
                        {
                            toCheck.Position.X-=nodeSize;
                            return;
                        }
                    }
                    if (!CheckNode.myConnections[(int)Direction.Up].bIsDead && !CheckNode.myConnections[(int)Direction.Down].bIsDead)
                    {
                        if (CheckNode.myConnections[(int)Direction.Up].myOccupants.Count == 1 && CheckNode.myConnections[(int)Direction.Down].myOccupants.Count > 1)
                        {
                            toCheck.Position.Y-=nodeSize;
                        }
                        else if (CheckNode.myConnections[(int)Direction.Up].myOccupants.Count > 1 && CheckNode.myConnections[(int)Direction.Down].myOccupants.Count == 1)
                        {
                            toCheck.Position.Y+=nodeSize;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Checks the diagonal node to make sure it's not blocked
        /// </summary>
        /// <param name="position"></param>
        /// <param name="dir"></param>
        public bool CheckSide(Actor mainOccupant,Vector2 position, Direction dir)
        {
            bool toRet = false;
            Vector2 velMultiplier = new Vector2(0, 0);
            Node_W CheckNode=GetNodeAtPosition(position);
            // Check1 and Check2 become the two nodes flanking the node one step ahead, across the
            // direction of travel. If the step ahead or the node beyond it is dead, both flanks
            // stay on the node at position.
            Node_W Check1 = CheckNode,Check2 = CheckNode,mainCheck=CheckNode;
            switch (dir)
            {
                case Direction.Left:
                    // velMultiplier holds 1 on the axis across dir and 0 along it. It serves as
                    // the threshold for the speed tests below.
                    velMultiplier.Y = 1;
                    mainCheck = GetNodeAtPosition(position.X - nodeSize, position.Y);
                    if (!mainCheck.bIsDead && !mainCheck.myConnections[(int)Direction.Left].bIsDead)
                    {
                        Check1 = mainCheck.myConnections[(int)Direction.Up];
                        // A dead flank is replaced by the flank one node further along dir.
                        if (Check1.bIsDead)
                        {
                            Check1 = mainCheck.myConnections[(int)Direction.Left].myConnections[(int)Direction.Up];
                        }
                        Check2 = mainCheck.myConnections[(int)Direction.Down];
                        if (Check2.bIsDead)
                        {
                            Check2 = mainCheck.myConnections[(int)Direction.Left].myConnections[(int)Direction.Down];
                        }
                    }
                    break;
                case Direction.Right:
                    velMultiplier.Y = 1;
                    mainCheck = GetNodeAtPosition(position.X + nodeSize, position.Y);
                    if (!mainCheck.bIsDead && !mainCheck.myConnections[(int)Direction.Right].bIsDead)
                    {
                        Check1 = mainCheck.myConnections[(int)Direction.Up];
                        if (Check1.bIsDead)
                        {
                            Check1 = mainCheck.myConnections[(int)Direction.Right].myConnections[(int)Direction.Up];
                        }
                        Check2 = mainCheck.myConnections[(int)Direction.Down];
                        if (Check2.bIsDead)
                        {
                            Check2 = mainCheck.myConnections[(int)Direction.Right].myConnections[(int)Direction.Down];
                        }
                    }
                    break;
                case Direction.Up:
                    velMultiplier.X = 1;
                    mainCheck = GetNodeAtPosition(position.X, position.Y - nodeSize);
                    if (!mainCheck.bIsDead && !mainCheck.myConnections[(int)Direction.Up].bIsDead)
                    {
                        Check1 = mainCheck.myConnections[(int)Direction.Left];
                        if (Check1.bIsDead)
                        {
                            Check1 = mainCheck.myConnections[(int)Direction.Up].myConnections[(int)Direction.Left];
                        }
                        Check2 = mainCheck.myConnections[(int)Direction.Right];
                        if (Check2.bIsDead)
                        {
                            Check2 = mainCheck.myConnections[(int)Direction.Up].myConnections[(int)Direction.Right];
                        }
                    }
                    break;
                case Direction.Down:
                    velMultiplier.X = 1;
                    mainCheck = GetNodeAtPosition(position.X, position.Y + nodeSize);
                    if (!mainCheck.bIsDead && !mainCheck.myConnections[(int)Direction.Down].bIsDead)
                    {
                        Check1 = mainCheck.myConnections[(int)Direction.Left];
                        if (Check1.bIsDead)
                        {
                            Check1 = mainCheck.myConnections[(int)Direction.Down].myConnections[(int)Direction.Left];
                        }
                        Check2 = mainCheck.myConnections[(int)Direction.Right];
                        if (Check2.bIsDead)
                        {
                            Check2 = mainCheck.myConnections[(int)Direction.Down].myConnections[(int)Direction.Right];
                        }
                    }
                    break;
            }

            int numDeads = 0;
            if (!mainCheck.bIsDead) //Check Main Node
            {
                for (int i = 0; i < mainCheck.myOccupants.Count; ++i)
                {
                    // The first stationary occupant ends the scan, so occupants after it are not
                    // examined.
                    if (mainCheck.myOccupants[i].Velocity.X == 0 && mainCheck.myOccupants[i].Velocity.Y == 0)
                    {
                        break;
                    }
                    if (mainCheck.myOccupants[i] != mainOccupant)
                    {
                        toRet = true;
                    }
                }
            }
            else
            {
                numDeads++;
            }
            if (!Check1.bIsDead) //Check node left of target node
            {
                for (int i = 0; i < Check1.myOccupants.Count; ++i)
                {
                    if (Check1.myOccupants[i] != mainOccupant)
                    {
                        // A stationary occupant other than mainOccupant ends the scan of this
                        // node.
                        if (Check1.myOccupants[i].Velocity.X != 0 || Check1.myOccupants[i].Velocity.Y != 0)
                        {
                            if (Math.Abs(Check1.myOccupants[i].Velocity.X) >= velMultiplier.X || Math.Abs(Check1.myOccupants[i].Velocity.Y) >= velMultiplier.Y)
                            {
                                toRet = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                numDeads++;
            }
            if (!Check2.bIsDead) //Check node right of target node
            {
                for (int i = 0; i < Check2.myOccupants.Count; ++i)
                {
                    if (Check2.myOccupants[i] != mainOccupant)
                    {
                        if (Check2.myOccupants[i].Velocity.X != 0 || Check2.myOccupants[i].Velocity.Y != 0)
                        {
                            if (Math.Abs(Check2.myOccupants[i].Velocity.X) <= velMultiplier.X || Math.Abs(Check2.myOccupants[i].Velocity.Y) <= velMultiplier.Y)
                            {
                                toRet = true;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                numDeads++;
            }
            // True means blocked. Three dead probed nodes count as blocked outright.
            if (numDeads == 3)
            {
                toRet = true;
            }
            return (toRet);
        }

        public CollisionInfo_W RayCastCollision(Vector2 position, Direction castDir)
        {
            // Defaults: start past the caster's own footprint and ignore no one.
            return (RayCastCollision(position, castDir, true, null));
        }
        /// <summary>
        /// Checks for collision at the target position, in the given direction.
        /// </summary>
        /// <param name="position"></param>
        /// <param name="castDir"></param>
        public CollisionInfo_W RayCastCollision(Vector2 position, Direction castDir,bool insideObject, List<Actor> IgnoreList)
        {
            CollisionInfo_W CI = new CollisionInfo_W();
            Node_W check = GetNode(position,castDir, insideObject);
            // The walk ends only at a dead node, so every path along castDir must reach one before
            // a null border link. Collision is therefore true at the end of every walk.
            // CollidedWith is non-null only when an occupant stopped it, and NodeCollided is the
            // last live node visited.
            while (!check.bIsDead)
            {
                CI.NodeCollided = check;
                // Marks the node for the debug overlay; Draw clears the flag each frame.
                check.bisChecked = true;
                int numIgnores = 0;
                bool bAlreadyChecked = false;
                if (check.bIsOccupied)
                {
                    for (int i = 0; i < check.myOccupants.Count; i++)
                    {
                        bAlreadyChecked = false;

                        if (IgnoreList != null)
                        {
                           
                            for (int j = 0; j < IgnoreList.Count; ++j)
                            {
                                if (check.myOccupants[i] == IgnoreList[j])
                                {
                                    numIgnores++;
                                    bAlreadyChecked = true;
                                    break;
                                }
                            }
                            if (numIgnores == check.myOccupants.Count) //All occupants are invalid. Move along.
                            {
                                break;
                            }
                        }
                        // Ignored, non-collidable and see-through occupants let the ray pass.
                        if (check.myOccupants[i].bIsCollidable&&check.myOccupants[i].bIsSeeThrough==false&&!bAlreadyChecked)
                        {
                            CI.Collision = true;
                            CI.CollidedWith = check.myOccupants[i];
                            break;
                        }
                    }
                    if(CI.CollidedWith!=null)
                        break;
                }
                
                check=check.myConnections[(int)castDir];
            }
            if (check.bIsDead)
            {
                CI.Collision = true;
            }

            return (CI);

        }

        public void Update(GameTime gametime)
        {
        }

        public void Draw(SpriteBatch SB)
        {
            Vector2 myPos=new Vector2(0,0);
            for (int i = 0; i < nodeList.Count; ++i)
            {
                if (GameManager.DebugNodeMesh_Nodes)
                {
                    // Checked takes precedence over occupied, and occupied over open; dead
                    // unoccupied nodes are not drawn. Each marker is a 4 by 4 square centred on
                    // the node point, offset by nodeSize / 8 = 2.
                    if (nodeList[i].bisChecked == true)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(nodeSize / 8, nodeSize / 8)),
                        new Rectangle(0, 0, nodeSize / 4, nodeSize / 4), CheckedColor, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                    }
                    else if (nodeList[i].bIsOccupied == true)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(nodeSize / 8, nodeSize / 8)),
                            new Rectangle(0, 0, nodeSize / 4, nodeSize / 4), OccupiedColor, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                    }
                    else if (nodeList[i].bIsDead == false)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(nodeList[i].myPosition - new Vector2(nodeSize / 8, nodeSize / 8)),
                            new Rectangle(0, 0, nodeSize / 4, nodeSize / 4), OpenColor, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 1f);
                    }
                }
                // Cleared whether or not the overlay is shown. The checked markers therefore show
                // only nodes visited by ray casts since the last Draw.
                nodeList[i].bisChecked = false;
                if (GameManager.DebugNodeMesh_Connections)
                {
                    myPos = nodeList[i].myPosition;
                    // Links are drawn as 2 by 16 pixel bars: Up in red above the node, Right in
                    // green, Down in blue, Left in orange. Node markers use layer depth 1, and
                    // links use 0.8 or 0.9.
                    if (nodeList[i].myConnections[0] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(myPos - new Vector2(nodeSize / 8, nodeSize)),
                            new Rectangle(0, 0, nodeSize / 8, nodeSize), Color.Red, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.8f);
                    }
                    if (nodeList[i].myConnections[1] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(myPos - new Vector2(0, nodeSize / 8)),
                            new Rectangle(0, 0, nodeSize, nodeSize / 8), Color.Green, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.8f);
                    }
                    if (nodeList[i].myConnections[2] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(myPos), new Rectangle(0, 0, nodeSize / 8, nodeSize),
                            Color.Blue, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.9f);
                    }
                    if (nodeList[i].myConnections[3] != null)
                    {
                        SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(myPos - new Vector2(nodeSize, 0)), new Rectangle(0, 0, nodeSize, nodeSize / 8),
                            Color.Orange, 0.0f, Vector2.Zero, 1f, SpriteEffects.None, 0.9f);
                    }
                }
            }
        }
    }
}
