/*
 * Finds and follows a route for one actor toward another across the navigation mesh. Update reruns
 * an A* search in GetPath on a timer, lengthening the interval after each failed search, and
 * between searches steers the actor one axis at a time toward the current waypoint in PathList.
 * GetPath fills OpenList, ClosedList and PathList and sets currentPathNode, which Update then
 * counts down toward zero as waypoints are passed. Draw only shows those same lists as coloured
 * markers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Crystal_Hunters
{
    /// <summary>
    /// Search record that wraps a mesh node together with the node it was reached from; myF is the
    /// value the search ranks by.
    /// </summary>
    class PathNode : IComparable
    {
        public PathNode myParent;
        public Node_W myNode;
        public float myHeuristic;
        public float myCost;
        /// <summary>
        /// Starts as heuristic plus cost, but GetPath can later overwrite myCost and myF on an open
        /// node while myHeuristic keeps its first value.
        /// </summary>
        public float myF;

        public PathNode(PathNode parent, Node_W node, float heuristic, float cost)
        {
            myParent = parent;
            myNode = node;
            myHeuristic = heuristic;
            myCost = cost;
            myF = heuristic + cost;
        }

        /// <summary>
        /// Orders by myF ascending, so List.Sort puts the cheapest node first; equal F values
        /// compare as 0 and their order is left to the sort. The argument is cast with as, so it
        /// has to be a PathNode.
        /// </summary>
        public int CompareTo(object obj)
        {
            PathNode whatToComp = obj as PathNode;
            int comp = 0;

            if (myF > whatToComp.myF)
            {
                comp = 1;
            }
            else if (myF == whatToComp.myF)
            {
                comp = 0;
            }
            else
            {
                comp = -1;
            }

            return comp;
        }
    }

    class PathfindingBrain
    {
        List<PathNode> OpenList;
        List<PathNode> ClosedList;
        /// <summary>
        /// Waypoints from the target back toward the actor: index 0 is the node holding the target,
        /// and the last index is the step after the actor's start node, which is not stored.
        /// </summary>
        public List<PathNode> PathList;

        Actor myActor;
        Actor targetActor;

        Vector2 prevTargetPos;

        float checkTimer;
        /// <summary>
        /// checkTimer counts seconds since the last search; checkTime is the current search
        /// interval, kept between 0.5 and 5 seconds.
        /// </summary>
        float checkTime;

        int currentPathNode;

        public PathfindingBrain(Actor me, Actor target)
        {
            myActor = me;
            targetActor = target;
            prevTargetPos = target.CenterPoint;
            prevTargetPos.X -= 1;
            
            OpenList = new List<PathNode>();
            ClosedList = new List<PathNode>();
            PathList = new List<PathNode>();

            checkTimer = 0;
            checkTime = .5f;

            currentPathNode = 0;
        }

        /// <summary>
        /// Returns true when this frame's search succeeded or a path is already held. Back-off
        /// example: from 0.5 s, three failed searches in a row raise the interval to 1.0, 1.5 and
        /// 2.0 s, and any success drops it back to 0.5.
        /// </summary>
        public bool Update(GameTime gametime)
        {
            bool foundPath = false;

            checkTimer += (float)gametime.ElapsedGameTime.TotalSeconds;
            if (checkTimer > checkTime)
            {
                checkTimer = 0;
                prevTargetPos = targetActor.CenterPoint;

                foundPath = GetPath();

                if (!foundPath)
                {
                    checkTime += .5f;
                    if (checkTime > 5)
                        checkTime = 5;
                }
                else
                {
                    checkTime = .5f;
                }
            }

            // PathList is cleared at the start of every search, so a failed search stops all
            // steering until a later one succeeds.
            if (PathList.Count > 0)
            {
                Direction movementDir = Direction.None;

                foundPath = true;

                // movementDir is the direction from the current waypoint to the next one (index
                // minus one, nearer the target). At index 0 it stays None, so the final waypoint
                // is steered toward but never passed.
                if (currentPathNode >= 1)
                {
                    if (PathList[currentPathNode].myNode.myPosition.X == PathList[currentPathNode - 1].myNode.myPosition.X)
                    {
                        if (PathList[currentPathNode].myNode.myPosition.Y > PathList[currentPathNode - 1].myNode.myPosition.Y)
                            movementDir = Direction.Up;
                        else
                            movementDir = Direction.Down;
                    }
                    else if (PathList[currentPathNode].myNode.myPosition.X > PathList[currentPathNode - 1].myNode.myPosition.X)
                        movementDir = Direction.Left;
                    else
                        movementDir = Direction.Right;
                }

                // The actor moves along whichever axis is farther from the waypoint; ties go to
                // the vertical branch, and when both offsets are zero no move is made. Example:
                // actor at (100,40), waypoint at (96,48) gives dx 4 and dy 8, so it moves Down.
                float distanceX = Math.Abs(myActor.CenterPoint.X - PathList[currentPathNode].myNode.myPosition.X);
                float distanceY = Math.Abs(myActor.CenterPoint.Y - PathList[currentPathNode].myNode.myPosition.Y);

                if (distanceX > distanceY)
                {
                    if (myActor.CenterPoint.X < PathList[currentPathNode].myNode.myPosition.X)
                    {
                        myActor.MoveInDirection(Direction.Right);
                    }
                    else if (myActor.CenterPoint.X > PathList[currentPathNode].myNode.myPosition.X)
                    {
                        myActor.MoveInDirection(Direction.Left);
                    }
                }
                else
                {
                    if (myActor.CenterPoint.Y < PathList[currentPathNode].myNode.myPosition.Y)
                    {
                        myActor.MoveInDirection(Direction.Down);
                    }
                    else if (myActor.CenterPoint.Y > PathList[currentPathNode].myNode.myPosition.Y)
                    {
                        myActor.MoveInDirection(Direction.Up);
                    }
                }

                // The waypoint counts as passed once the actor reaches or overshoots it in the
                // direction of the next waypoint: with movementDir Right and the waypoint at X 96,
                // any actor X of 96 or more moves on to the next index.
                bool correctedNode = false;

                switch (movementDir)
                {
                    case Direction.Up:
                        if (myActor.CenterPoint.Y <= PathList[currentPathNode].myNode.myPosition.Y)
                            correctedNode = true;
                        break;
                    case Direction.Right:
                        if (myActor.CenterPoint.X >= PathList[currentPathNode].myNode.myPosition.X)
                            correctedNode = true;
                        break;
                    case Direction.Down:
                        if (myActor.CenterPoint.Y >= PathList[currentPathNode].myNode.myPosition.Y)
                            correctedNode = true;
                        break;
                    case Direction.Left:
                        if (myActor.CenterPoint.X <= PathList[currentPathNode].myNode.myPosition.X)
                            correctedNode = true;
                        break;
                }
                if (correctedNode)
                {
                    currentPathNode--;

                    // Held at zero so PathList[currentPathNode] stays a valid index.
                    if (currentPathNode < 0)
                        currentPathNode = 0;
                }
            }

            return foundPath;
        }

        /// <summary>
        /// Debug view: a 4x4 marker per node, shifted by (2,2) so it centres on the node, green for
        /// open, blue for closed and red for the path, each list at its own layer depth.
        /// </summary>
        public void Draw(SpriteBatch SB)
        {
            for (int i = 0; i < OpenList.Count; i++)
            {
                SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(OpenList[i].myNode.myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), Color.Green, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, .8f);
            }
            for (int i = 0; i < ClosedList.Count; i++)
            {
                SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(ClosedList[i].myNode.myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), Color.Blue, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, .9f);
            }
            for (int i = 0; i < PathList.Count; i++)
            {
                SB.Draw(Game1.sprSinglePixel, Camera.GetScreenPosition(PathList[i].myNode.myPosition - new Vector2(2, 2)), new Rectangle(0, 0, 4, 4), Color.Red, 0f, Vector2.Zero, 1.0f, SpriteEffects.None, 1f);
            }
        }

        //A*
        bool GetPath()
        {
            // A* from the mesh node under the actor's center. Each pass expands the open node with
            // the lowest F; the goal is any node whose occupants include the target, and the
            // result is true only if such a node is reached.
            PathNode currentNode = new PathNode(null, GameManager.navigationMesh.GetNode(myActor.CenterPoint, Direction.Down, false), 0, 0);

            bool pathComplete = false;

            OpenList.Clear();
            ClosedList.Clear();
            PathList.Clear();

            OpenList.Add(currentNode);

            bool alreadyChecked = false;

            float newHeuristic = 0;
            float newCost = 0;
            float newF = 0;

            // Each pass moves one node into ClosedList, so the search gives up after 300
            // expansions and returns false even if the target could be reached.
            while (OpenList.Count > 0 && ClosedList.Count < 300)
            {
                OpenList.Sort();

                currentNode = OpenList.First();

                ClosedList.Add(currentNode);
                OpenList.RemoveAt(0);

                alreadyChecked = false;

                for (int i = 0; i < currentNode.myNode.myOccupants.Count; i++)
                {
                    if (currentNode.myNode.myOccupants[i] == targetActor)
                    {
                        pathComplete = true;
                    }
                }

                if (pathComplete)
                {
                    ClosedList.Add(currentNode);
                    // Walks parents back to the start node, whose null parent ends the loop before
                    // it is added. PathList therefore runs target-first, and currentPathNode ends
                    // at its last index, the first step away from the actor. If the actor's own
                    // node holds the target, PathList stays empty.
                    while (currentNode.myParent != null)
                    {
                        PathList.Add(currentNode);

                        currentNode = currentNode.myParent;

                        currentPathNode = PathList.Count - 1;
                    }

                    break;
                }

                for (int i = 0; i < currentNode.myNode.myConnections.Count; i++)
                {
                    // Null connections and nodes flagged bIsDead are never walked.
                    if (currentNode.myNode.myConnections[i] != null && !currentNode.myNode.myConnections[i].bIsDead)
                    {
                        alreadyChecked = false;

                        // A neighbour is blocked when it holds any collidable occupant other than
                        // this actor or the target, so the target's own node stays reachable.
                        for (int j = 0; j < currentNode.myNode.myConnections[i].myOccupants.Count; j++)
                        {
                            if (currentNode.myNode.myConnections[i].myOccupants[j].bIsCollidable && currentNode.myNode.myConnections[i].myOccupants[j] != myActor &&
                                !(currentNode.myNode.myConnections[i].myOccupants[j] == targetActor))
                            {
                                alreadyChecked = true;
                            }
                        }

                        if (!alreadyChecked)
                        {
                            //Heuristic: Manhattan distance to the target, shortened for nodes with fewer than 4 connections
                            newHeuristic = (float)(Math.Abs(currentNode.myNode.myConnections[i].myPosition.X - targetActor.CenterPoint.X) + (Math.Abs(currentNode.myNode.myConnections[i].myPosition.Y - targetActor.CenterPoint.Y)));

                            // Example: a neighbour at (32,48) with the target centred at (0,0)
                            // gets 32 + 48 = 80; if only three of its connections are non-null,
                            // that becomes 64.
                            int numConn = 0;
                            for (int j = 0; j < currentNode.myNode.myConnections[i].myConnections.Count; j++)
                            {
                                if (currentNode.myNode.myConnections[i].myConnections[j] != null)
                                {
                                    numConn++;
                                }
                            }
                            if (numConn < 4)
                            {
                                newHeuristic *= .8f;
                            }

                            // Cost adds one per step regardless of distance, while the heuristic
                            // is measured in position units.
                            newCost = currentNode.myCost + 1;

                            newF = newHeuristic + newCost;

                            for (int j = 0; j < ClosedList.Count; j++)
                            {
                                if (currentNode.myNode.myConnections[i] == ClosedList[j].myNode)
                                {
                                    alreadyChecked = true;
                                }
                            }
                            // If the neighbour is already open and this route gives a lower F, it
                            // is re-parented to the current node and its cost and F are replaced;
                            // either way no duplicate entry is added.
                            for (int j = 0; j < OpenList.Count; j++)
                            {
                                if (currentNode.myNode.myConnections[i] == OpenList[j].myNode)
                                {
                                    if (OpenList[j].myF > newF)
                                    {
                                        OpenList[j].myParent = currentNode;
                                        OpenList[j].myCost = newCost;
                                        OpenList[j].myF = newF;
                                    }
                                    alreadyChecked = true;

                                }
                            }

                            if (!alreadyChecked)
                            {
                                OpenList.Add(new PathNode(currentNode, currentNode.myNode.myConnections[i], newHeuristic, newCost));
                            }

                            alreadyChecked = false;
                        }
                    }

                }

            }

            return pathComplete;
        }
    }
}
