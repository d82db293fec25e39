/*
 * Keeps the single list of every actor in the loaded level and acts as the hub that the rest of
 * the game uses to build, find, update, collide and draw them. Level loading calls
 * ProcessCH_Object once per placed object. That method splits a dot-separated record, builds the
 * matching actor with its sprite animations and re-sorts the list by layer priority. Each frame,
 * Update first rebuilds navigation-mesh occupancy from active visible actors, then updates actors
 * and prunes spent bullets. Draw then renders the list in a split order so that mirrors, lasers,
 * beams, warriors and bullets are submitted after the ordinary actors. Actors reach one another by
 * name through the lookup and activation methods, and Save, Load and ResetSaves pass the call on
 * to each actor.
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
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input.Touch;

namespace Crystal_Hunters
{
    /// <summary>
    /// Owns the actor list; every method here walks it by index, and an actor takes part in
    /// collision, update and drawing only while it is in this list.
    /// </summary>
    class CH_ObjectManager
    {
        //the list that will hold all the actors in the current scene
        //When new actors are to be added, they go into the actor list first
        List<CH_Object> actors = new List<CH_Object>();

        //this is a comparison delegate that will be used to sort the list of actors during draw
        //This will make the overlapping look better
        Comparison<CH_Object> actorCompare = SortActors;

        /// <summary>
        /// Orders actors ascending by LayerDepthPriority, so lower priorities come first in the
        /// list and are drawn earlier by the first Draw pass. Ties return 0, and because List.Sort
        /// is not stable, actors with equal priority may change places on any re-sort.
        /// </summary>
        public static int SortActors(CH_Object one, CH_Object two)
        {
            if (one.LayerDepthPriority > two.LayerDepthPriority)
            {
                return 1;
            }
            else if (one.LayerDepthPriority < two.LayerDepthPriority)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        //This method takes in a string and based on the contents of the string makes an object (or character)
        public void ProcessCH_Object(string processString, Vector2 objectPosition)
        {
            //the data for the object or character goes in this order:
            //id, name, type, (extra data if needed)
            int id = -1;
            // The literal "Null" marks the name as not yet read; if a record's name field is
            // itself "Null", the next field is taken as the name instead.
            string name = "Null";
            int type = -1;
            // Fields are filled strictly in the order id, name, typeMod, type; it is the fourth
            // field that lands in type and chooses the switch case below.
            int typeMod = -1;
            // Any fields after the fourth are collected here in order; cases index into it
            // directly, so a record missing the fields its case expects throws
            // ArgumentOutOfRangeException.
            List<string> modData = new List<string>();
            string parseString = "";

            // Splits on '.' by hand: each separator hands the text gathered so far to the first
            // still-unset field. Example: "3.Gate.0.2.Key" yields id 3, name "Gate", typeMod 0,
            // type 2 and modData ["Key"], which builds a locked door with "Key" as its last
            // constructor argument.
            for (int i = 0; i < processString.Length; i++)
            {
                if (processString[i] == '.')
                {
                    if (id == -1)
                    {
                        id = int.Parse(parseString);
                    }
                    else if (name == "Null")
                    {
                        name = parseString;
                    }
                    else if (typeMod == -1)
                    {
                        typeMod = int.Parse(parseString);
                    }
                    else if (type == -1)
                    {
                        type = int.Parse(parseString);
                    }
                    else
                    {
                        modData.Add(parseString);
                    }
                    parseString = "";
                }
                else
                {
                    parseString += processString[i];
                }
            }
            // The last field has no trailing '.', so the same assignment chain runs once more for
            // whatever is left in parseString. An empty record leaves parseString empty and
            // int.Parse throws FormatException; a non-numeric id, typeMod or type throws the same
            // way.
            if (id == -1)
            {
                id = int.Parse(parseString);
            }
            else if (name == "Null")
            {
                name = parseString;
            }
            else if (typeMod == -1)
            {
                typeMod = int.Parse(parseString);
            }
            else if (type == -1)
            {
                type = int.Parse(parseString);
            }
            else
            {
                modData.Add(parseString);
            }
            // Any type with no case here, including -1 when fewer than four fields were given,
            // creates nothing, though the list is still re-sorted afterwards.
            switch (type)
            {
                // Places the existing GameManager.Player1 instead of building a new actor; its
                // collision rectangle is refreshed right after the move so that collision checks
                // see the new position.
                case 0:
                    {
                        GameManager.Player1.Position = objectPosition;
                        GameManager.Player1.UpdateCollisionRect();
                        actors.Add(GameManager.Player1);
                    }
                    break;
                case 1:
                    {
                        // Each case builds a fresh AnimSet on a shared sprite sheet, registers
                        // named animations and selects the starting one before handing it to the
                        // actor constructor, which receives the current tile size for both width
                        // and height.
                        AnimSet temp = new AnimSet(Game1.sprLevelEnd);

                        temp.AddAnimation("Closed", 12, 0, 0, 1, 0, 32, 32, true, false);
                        temp.AddAnimation("Opening", 12, 5, 4, 0, 0, 32, 32, false, false);
                        temp.AddAnimation("Open", 12, 0, 0, 0, 0, 32, 32, true, false);
                        temp.SetAnimation("Closed");
                        CH_LevelEnd tempFinish = new CH_LevelEnd(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Green);
                        // GameManager keeps a direct reference to this actor; with several
                        // level-end records, the last one processed is the one stored.
                        GameManager.LevelEnd = tempFinish;
                        actors.Add(tempFinish);
                    }
                    break;
                case 2:
                    {
                        AnimSet temp = new AnimSet(Game1.sprLockedDoor);

                        temp.AddAnimation("Locked", 12, 0, 0, 0, 0, 32, 96, true, false);
                        temp.AddAnimation("Open", 12, 0, 0, 1, 0, 32, 96, true, false);
                        temp.SetAnimation("Locked");
                        // modData[0] goes to the door as a string, so a door record needs at least
                        // five fields.
                        CH_LockedDoor tempDoor = new CH_LockedDoor(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Blue, modData[0]);
                        actors.Add(tempDoor);
                    }
                    break;
                case 3:
                    {
                        AnimSet temp = new AnimSet(Game1.sprGroundSwitch);

                        temp.AddAnimation("Idle", 12, 0, 0, 0, 0, 32, 32, true, false);
                        temp.SetAnimation("Idle");
                        // Cases 3 and 4 share the same sprite and setup and differ only in color
                        // and in CH_Type; OneHitSwitch changes how ActivateObjectsByName treats
                        // the switch.
                        CH_GroundSwitch tempSwitch = new CH_GroundSwitch(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Orange, CH_Type.PressureSwitch, modData[0]);
                        actors.Add(tempSwitch);
                    }
                    break;
                case 4:
                    {
                        AnimSet temp = new AnimSet(Game1.sprGroundSwitch);

                        temp.AddAnimation("Idle", 12, 0, 0, 0, 0, 32, 32, true, false);
                        temp.SetAnimation("Idle");
                        CH_GroundSwitch tempSwitch = new CH_GroundSwitch(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.OrangeRed, CH_Type.OneHitSwitch, modData[0]);
                        actors.Add(tempSwitch);
                    }
                    break;
                case 5:
                    {
                        AnimSet temp = new AnimSet(Game1.sprDirectionalPanel);

                        temp.AddAnimation("Up", 12, 0, 0, 0, 0, 32, 32, false, false);
                        temp.AddAnimation("Right", 12, 0, 0, 1, 0, 32, 32, false, false);
                        temp.AddAnimation("Down", 12, 0, 0, 2, 0, 32, 32, false, false);
                        temp.AddAnimation("Left", 12, 0, 0, 3, 0, 32, 32, false, false);
                        temp.SetAnimation("Up");
                        // The fifth field must be an integer here; int.Parse throws otherwise.
                        CH_DirectionalPanel tempPanel = new CH_DirectionalPanel(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Gray, int.Parse(modData[0]));
                        actors.Add(tempPanel);
                    }
                    break;
                case 6:
                    {
                        // The crystal count is raised before the sub-type is read, so every type 6
                        // record adds one to NumCrystals whatever its sub-type value.
                        GameManager.NumCrystals++;
                        switch (int.Parse(modData[0]))
                        {
                            //0 is for a normal crystal
                            case 0:
                                {
                                    // Crystal sub-types differ only in sprite sheet, color and
                                    // CrystalType; all share the same Idle animation setup.
                                    AnimSet temp = new AnimSet(Game1.sprCrystal_Normal);
                                    temp.AddAnimation("Idle", 8, 5, 0, 0, 0, 32, 32, true);
                                    temp.SetAnimation("Idle");
                                    CH_Crystal tempCrystal = new CH_Crystal(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Purple, CrystalType.Normal);
                                    actors.Add(tempCrystal);
                                }
                                break;
                            //1 is for a shot crystal
                            case 1:
                                {
                                    AnimSet temp = new AnimSet(Game1.sprCrystal_Shot);
                                    temp.AddAnimation("Idle", 8, 5, 0, 0, 0, 32, 32, true);
                                    temp.SetAnimation("Idle");
                                    CH_Crystal tempCrystal = new CH_Crystal(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.BlueViolet, CrystalType.Shot);
                                    actors.Add(tempCrystal);
                                }
                                break;
                            //2 is for a time crystal that pauses time while the player is holding it
                            case 2:
                                {
                                    AnimSet temp = new AnimSet(Game1.sprCrystal_Time);
                                    temp.AddAnimation("Idle", 8, 5, 0, 0, 0, 32, 32, true);
                                    temp.SetAnimation("Idle");
                                    CH_Crystal tempCrystal = new CH_Crystal(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.LightBlue, CrystalType.Time);
                                    actors.Add(tempCrystal);
                                }
                                break;
                            //3 is for a crystal that will disallow the player to update again until the player drops, moves or interacts with it
                            case 3:
                                {
                                    // Sub-type 3 reuses the normal crystal sprite and is told
                                    // apart from sub-type 0 only by its Cyan color and
                                    // CrystalType.None.
                                    AnimSet temp = new AnimSet(Game1.sprCrystal_Normal);
                                    temp.AddAnimation("Idle", 8, 5, 0, 0, 0, 32, 32, true);
                                    temp.SetAnimation("Idle");
                                    CH_Crystal tempCrystal = new CH_Crystal(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Cyan, CrystalType.None);
                                    actors.Add(tempCrystal);
                                }
                                break;
                        }
                    }
                    break;
                case 7:
                    {
                        AnimSet temp = new AnimSet(Game1.sprWallSwitch);
                        temp.AddAnimation("Idle", 5, 0, 0, 0, 0, 32, 32, true);
                        temp.SetAnimation("Idle");
                        CH_Laser tempLaser = new CH_Laser(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Peru, int.Parse(modData[0]));
                        // The second modifier is optional; when present, Boolean.Parse accepts
                        // only "True" or "False" in any letter case and hands the result to
                        // SetFireLaser.
                        if (modData.Count > 1)
                        {
                            tempLaser.SetFireLaser(Boolean.Parse(modData[1]));
                        }
                        actors.Add(tempLaser);
                    }
                    break;
                case 8:
                    {
                        AnimSet temp = new AnimSet(Game1.sprLaser);
                        temp.AddAnimation("Glow", 12, 0, 0, 0, 0, 32, 32, true);
                        temp.AddAnimation("Dark", 12, 0, 0, 1, 0, 32, 32, true);
                        temp.SetAnimation("Dark");
                        // This record needs two modifiers: an integer first and a string second.
                        CH_WallSwitch tempSwitch = new CH_WallSwitch(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Brown, int.Parse(modData[0]), modData[1]);
                        actors.Add(tempSwitch);
                    }
                    break;
                case 9:
                    {
                        AnimSet temp = new AnimSet(Game1.sprMirror);
                        temp.AddAnimation("NorthEast", 12, 0, 0, 0, 0, 32, 32, true);
                        temp.AddAnimation("SouthEast", 12, 0, 0, 1, 0, 32, 32, true);
                        temp.AddAnimation("SouthWest", 12, 0, 0, 2, 0, 32, 32, true);
                        temp.AddAnimation("NorthWest", 12, 0, 0, 3, 0, 32, 32, true);
                        temp.SetAnimation("NorthWest");
                        // The integer modifier goes to the mirror constructor; the AnimSet itself
                        // has NorthWest selected before construction.
                        CH_CrystalMirror tempMirror = new CH_CrystalMirror(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Pink, int.Parse(modData[0]));
                        actors.Add(tempMirror);
                    }
                    break;
                case 10:
                    {
                        AnimSet temp = new AnimSet(Game1.sprDefender);
                        temp.AddAnimation("Defending", 1, 0, 0, 0, 0, 32, 32, true, false);
                        temp.AddAnimation("Pushable", 1, 0, 0, 0, 1, 32, 32, true, false);
                        temp.SetAnimation("Defending");
                        CH_CrystalDefender tempDef = new CH_CrystalDefender(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.LightPink);
                        actors.Add(tempDef);
                    }
                    break;
                case 11:
                    {
                        AnimSet temp = new AnimSet(Game1.sprWarrior);
                        temp.AddAnimation("Idle", 5, 8, 0, 0, 0, 32, 32, true);
                        temp.SetAnimation("Idle");
                        // Warrior, Sentinel and Blocker are named with fixed strings rather than
                        // the parsed name, so the by-name methods find them under "Warrior",
                        // "Sentinel" or "Blocker".
                        CH_CrystalWarrior tempWarrior = new CH_CrystalWarrior(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, "Warrior", Color.Blue, int.Parse(modData[0]));
                        actors.Add(tempWarrior);
                    }
                    break;
                case 12:
                    {
                        AnimSet temp = new AnimSet(Game1.sprSentinel);
                        temp.AddAnimation("Dark_Idle", 1, 0, 0, 0, 0, 96, 96, true);
                        temp.AddAnimation("Trans_Dark_To_Warn", 8, 5, 0, 1, 0, 96, 96, false);
                        temp.AddAnimation("Trans_Warn_To_Dark", 8, 6, 0, 5, 0, 96, 96, false, true);
                        temp.AddAnimation("Burst_Idle", 1, 0, 0, 6, 0, 96, 96, true);
                        temp.SetAnimation("Dark_Idle");
                        CH_CrystalSentinel tempSentinel = new CH_CrystalSentinel(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, "Sentinel", Color.Blue);
                        actors.Add(tempSentinel);
                    }
                    break;
                case 13:
                    {
                        AnimSet temp = new AnimSet(Game1.sprBlocker);
                        temp.AddAnimation("Up", 8, 4, 0, 0, 1, 64, 64, true);
                        temp.AddAnimation("Down", 8, 6, 0, 0, 0, 64, 64, true);
                        temp.AddAnimation("Left", 8, 4, 0, 0, 2, 64, 64, true);
                        temp.AddAnimation("Right", 8, 4, 0, 0, 3, 64, 64, true);

                        temp.AddAnimation("Idle_Up", 8, 0, 0, 0, 1, 64, 64, true);
                        temp.AddAnimation("Idle_Down", 8, 0, 0, 0, 0, 64, 64, true);
                        temp.AddAnimation("Idle_Left", 8, 0, 0, 0, 2, 64, 64, true);
                        temp.AddAnimation("Idle_Right", 8, 0, 0, 0, 3, 64, 64, true);
                        temp.SetAnimation("Idle_Down");
                        CH_Blocker tempBlock = new CH_Blocker(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, "Blocker", Color.DarkGreen);
                        actors.Add(tempBlock);
                    }
                    break;
                case 14:
                    {
                        AnimSet temp = new AnimSet(Game1.sprSleeper);
                        temp.AddAnimation("Down", 15, 6, 0, 0, 1, 32, 32, true);
                        temp.AddAnimation("Left", 15, 6, 0, 0, 3, 32, 32, true);
                        temp.AddAnimation("Right", 15, 6, 0, 0, 4, 32, 32, true);
                        temp.AddAnimation("Up", 15, 6, 0, 0, 2, 32, 32, true);
                        temp.AddAnimation("Idle Down", 15, 1, 0, 0, 0, 32, 32, true);
                        temp.AddAnimation("Idle Left", 15, 1, 0, 0, 0, 32, 32, true);
                        temp.AddAnimation("Idle Right", 15, 1, 0, 0, 0, 32, 32, true);
                        temp.AddAnimation("Idle Up", 15, 1, 0, 0, 0, 32, 32, true);
                        temp.SetAnimation("Idle Down");
                        // The sleeper takes its fifth field parsed as an integer.
                        CH_Sleeper tempSleep = new CH_Sleeper(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.DarkGreen, int.Parse(modData[0]));
                        actors.Add(tempSleep);
                    }
                    break;
                case 15:
                    {
                        AnimSet temp = new AnimSet(Game1.sprMovableBlock);
                        temp.AddAnimation("Idle", 12, 0, 0, 0, 0, 32, 32, true);
                        temp.SetAnimation("Idle");
                        CH_MovableBlock tempBlock = new CH_MovableBlock(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Coral);
                        actors.Add(tempBlock);
                    }
                    break;
                case 16:
                    {
                        AnimSet temp = new AnimSet(Game1.sprShortWall);
                        temp.AddAnimation("Idle", 12, 0, 0, 0, 0, 32, 32, true);
                        temp.SetAnimation("Idle");
                        CH_ShortWall tempShort = new CH_ShortWall(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Blue);
                        actors.Add(tempShort);
                    }
                    break;
                case 18:
                    {
                        // The string-event actor gets only a single-pixel sprite with one 1-by-1
                        // animation. It is typed as a PressureSwitch and receives modData[0].
                        AnimSet temp = new AnimSet(Game1.sprSinglePixel);
                        temp.AddAnimation("Dummy", 1, 0, 0, 0, 0, 1, 1, true, false);
                        temp.SetAnimation("Dummy");
                        CH_StringEvent tempPro = new CH_StringEvent(temp, objectPosition, GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize, name, Color.Orange, CH_Type.PressureSwitch, modData[0]);
                        actors.Add(tempPro);
                    }
                    break;
            }
            // Re-sorting after each add keeps the list in priority order for Draw; loading n
            // objects this way sorts n times.
            actors.Sort(actorCompare);
        }

        //This method checks for collision based on a point
        public bool CheckCollision(Vector2 position)
        {
            // Truncating each coordinate to int picks the pixel, for example (40.9, 12.2) becomes
            // (40, 12). Unlike PointToObject, this counts every actor, collidable or not, and
            // keeps scanning after a hit.
            Point point = new Point(0, 0);
            point.X = (int)position.X;
            point.Y = (int)position.Y;
            bool collide = false;
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].CollisionRect.Contains(point))
                {
                    collide = true;
                }
            }
            return collide;
        }

        //This method takes an actor and checks if it is colliding with anything in the scene, if it is colliding then the collision reactions will be called for both objects
        public bool CheckCollision(Actor toCheck)
        {
            // The other actor's CollisionReaction runs first and decides whether the hit counts;
            // only when it returns true is toCheck's reaction called and true returned. toCheck's
            // own reaction result is ignored, and every overlapping actor is processed rather than
            // stopping at the first.
            bool collide = false;
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i] != toCheck)
                {
                    if (toCheck.CollisionRect.Intersects(actors[i].CollisionRect))
                    {
                        if (actors[i].CollisionReaction(toCheck))
                        {
                            toCheck.CollisionReaction(actors[i]);
                            collide = true;
                        }
                    }
                }
            }
            return collide;
        }

        //This method takes a position to check instead of an actor. It will call the collision reactions if the rect at the position is colliding
        public bool CheckCollision(Vector2 position, Actor toCheck)
        {
            // Builds a tile-sized box centered on position: with TileSize 32 and position (100,
            // 100), the box starts at (84, 84) and is 32 by 32.
            Rectangle try1 = new Rectangle((int)(position.X - (GameManager.CurrentTileMap.TileSize / 2)), (int)(position.Y - (GameManager.CurrentTileMap.TileSize / 2)), GameManager.CurrentTileMap.TileSize, GameManager.CurrentTileMap.TileSize);

            bool collide = false;
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i] != toCheck)
                {
                    if (try1.Intersects(actors[i].CollisionRect))
                    {
                        // Only the other actor's reaction is called here, with toCheck as its
                        // argument; toCheck's own CollisionReaction is not called by this
                        // overload.
                        if (actors[i].CollisionReaction(toCheck))
                        {
                            collide = true;
                        }
                    }
                }
            }
            return collide;
        }

        //This method takes a position and only checks if that position is colliding with any object, does not check against a rect
        public bool PointToObject(Vector2 position)
        {
            bool collide = false;

            Point point = new Point(0, 0);
            point.X = (int)position.X;
            point.Y = (int)position.Y;

            for (int i = 0; i < actors.Count; i++)
            {
                // Actors whose bIsCollidable is false never count, so this reports whether the
                // pixel is blocked rather than merely inside some actor's rectangle.
                if (actors[i].CollisionRect.Contains(point))
                {
                    if (actors[i].bIsCollidable)
                    {
                        collide = true;
                    }
                }
            }
            return collide;
        }

        //This method returns an object based off a string, this will be used with all objects that need interaction with other objects
        public CH_Object GetObjectByName(string name)
        {
            // Returns the first match in list order, which after a sort follows layer priority.
            // When several actors share a name, only that first one is reachable here, and null
            // comes back when none matches.
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].name == name)
                {
                    return actors[i];
                }
            }
            return null;
        }

        //This method will change the visibility of objects to better reflect what is currently being altered
        public void VisualizeObjectsByName(string objectName, bool activate)
        {
            // Unlike GetObjectByName, this reaches every actor with the name and passes the same
            // flag to each.
            for (int i = 0; i < actors.Count; i++)
            {
                if(actors[i].name == objectName)
                {
                    actors[i].Enable(activate);
                }
            }
        }
        //This method will wake up or put to sleep all actors, mainly for debugging or for the pause screen so objects do not move or animate when paused
        public void WakeActors(bool awake)
        {
            // Passes the same flag to every actor in the list, bullets and the player included.
            for (int i = 0; i < actors.Count;i++ )
            {
                actors[i].WakeUp(awake);
            }
        }

        //This method is used to activate actors that are linked. Provided mainly for the switch
        public void ActivateObjectsByName(string objectName, Actor triggeringActor)
        {
            for (int i = 0; i < actors.Count; i++)
            {
                // The triggering actor is skipped so that a switch sharing its own name does not
                // toggle itself.
                if (actors[i].name == objectName && actors[i] != triggeringActor)
                {
                    // Each match flips its enabled state. A OneHitSwitch is flipped only while
                    // enabled, so this method can turn it off but never back on; every other type
                    // toggles on each call.
                    if (actors[i].type != CH_Type.OneHitSwitch || actors[i].IsEnabled())
                    {
                        actors[i].Enable(!actors[i].IsEnabled());
                    }
                }
            }
        }

        //This is the main update method to update all the actors
        //also handles deactivating actors already active.
        //This was mainly to help out some of the flow with some actors
        public void Update(GameTime gametime)
        {
            // Occupancy is cleared and rebuilt from every active, visible actor before any actor
            // updates, so each update in this frame starts from the occupancy this method just
            // set.
            GameManager.navigationMesh.ResetOccupancy();

            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].bIsActive && actors[i].bIsVisible)
                {
                    GameManager.navigationMesh.OccupyTile(actors[i]);
                }
            }

            for (int i = 0; i < actors.Count; i++)
            {
                // Active actors update only when bUpdate is set; an active actor with bUpdate off
                // is skipped without being removed.
                if (actors[i].bIsActive && actors[i].bUpdate)
                {
                    actors[i].Update(gametime);
                }
                else if (!actors[i].bIsActive && actors[i].type == CH_Type.Bullet)
                {
                    actors.Remove(actors[i]);
                    i--;
                }
            }
        }

        //This is a specific update method that is called when the player is dead in the level. Only updates the bullets in the stage
        public void UpdateOnDeath(GameTime gametime)
        {
            for (int i = 0; i < actors.Count; i++)
            {
                // Bullets are the only actors touched here. Active visible ones update, and
                // inactive ones are removed with the same index step-back as in Update. An active
                // bullet that is invisible is neither updated nor removed.
                if (actors[i].type == CH_Type.Bullet)
                {
                    if (actors[i].bIsActive && actors[i].bIsVisible)
                    {
                        actors[i].Update(gametime);
                    }
                    else if (!actors[i].bIsActive && actors[i].type == CH_Type.Bullet)
                    {
                        actors.Remove(actors[i]);
                        i--;
                    }
                }
            }
        }

        //This method is focused on updating only the entities that have lasers to make sure that when the level starts, the lasers are calibrated properly after being loaded from a save or something
        public void UpdateOnStart(GameTime gametime)
        {
            // Updates every laser and mirror once, regardless of bIsActive or bUpdate, and touches
            // no other actor.
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].type == CH_Type.Laser || actors[i].type == CH_Type.CrystalMirror)
                {
                    actors[i].Update(gametime);
                }
            }
        }

        //This is the main draw for the objectmanager. It draws actors differently based on what they are to get the desired draw calls when layering
        public void Draw(SpriteBatch SB, float alpha)
        {
            // objectBreak is the index of the first mirror, laser or warrior in list order. Actors
            // before it draw in one ordinary pass, and the list from there on is handled by the
            // three passes below. Any other kind of actor at or after that index, apart from
            // bullets, is not drawn by this method.
            int objectBreak = -1;
            for (int i = 0; i < actors.Count; i++)
            {
                if (actors[i].type == CH_Type.CrystalMirror || actors[i].type == CH_Type.Laser || actors[i].type == CH_Type.CrystalWarrior)
                {
                    objectBreak = i;
                    break;
                }
                else
                {
                    // Only actors that are both active and visible draw in this pass; none of the
                    // later passes checks bIsVisible.
                    if (actors[i].bIsActive && actors[i].bIsVisible)
                    {
                        actors[i].GetLayerDepth();
                        actors[i].Draw(SB, alpha);
                    }
                }
            }

            // With no mirror, laser or warrior in the list, the first loop has already walked the
            // whole list and nothing more is drawn.
            if (objectBreak != -1)
            {
                // First pass after the break submits the Direction.Down side of each mirror and
                // each laser body, with no active or visibility check, before any beam is
                // submitted.
                for (int i = objectBreak; i < actors.Count; i++)
                {
                    if (actors[i].type == CH_Type.CrystalMirror)
                    {
                        CH_CrystalMirror temp = (CH_CrystalMirror)actors[i];
                        actors[i].GetLayerDepth();
                        temp.DrawDirMirror(SB, alpha, Direction.Down);
                    }
                    else if (actors[i].type == CH_Type.Laser)
                    {
                        actors[i].GetLayerDepth();
                        actors[i].Draw(SB, alpha);
                    }
                }

                // Second pass submits every beam from mirrors and lasers, after all of the bodies
                // from the previous pass.
                for (int i = objectBreak; i < actors.Count; i++)
                {
                    if (actors[i].type == CH_Type.CrystalMirror)
                    {
                        CH_CrystalMirror temp = (CH_CrystalMirror)actors[i];
                        actors[i].GetLayerDepth();
                        temp.DrawLasers(SB, alpha);
                    }
                    else if (actors[i].type == CH_Type.Laser)
                    {
                        CH_Laser temp = (CH_Laser)actors[i];
                        actors[i].GetLayerDepth();
                        temp.DrawLasers(SB, alpha);
                    }
                }

                // Third pass submits the Direction.Up side of each mirror, plus active warriors
                // and bullets, after all beams. Bullets before objectBreak were already drawn in
                // the first pass and are not reached here.
                for (int i = objectBreak; i < actors.Count; i++)
                {
                    if (actors[i].type == CH_Type.CrystalMirror)
                    {
                        CH_CrystalMirror temp = (CH_CrystalMirror)actors[i];
                        actors[i].GetLayerDepth();
                        temp.DrawDirMirror(SB, alpha, Direction.Up);
                    }
                    else if (actors[i].type == CH_Type.CrystalWarrior || actors[i].type == CH_Type.Bullet)
                    {
                        if (actors[i].bIsActive)
                        {
                            actors[i].GetLayerDepth();
                            actors[i].Draw(SB, alpha);
                        }
                    }
                }
            }
        }

        //This method creates a bullet in the direction given, put in the object manager for easy access by entities that want to shoot bullets
        public void FireBullet(Direction dir, Vector2 origin, Actor parent)
        {
            // The shot sound plays once per call, before the bullet is built.
            Game1.audioManager.Play("Sound_Bank", "Bullet_Shot");
            AnimSet animTemp = new AnimSet(Game1.sprBullet);
            animTemp.AddAnimation("Up", 12, 0, 0, 3, 0, 32, 32, true);
            animTemp.AddAnimation("Down", 12, 0, 0, 2, 0, 32, 32, true);
            animTemp.AddAnimation("Left", 12, 0, 0, 0, 0, 32, 32, true);
            animTemp.AddAnimation("Right", 12, 0, 0, 1, 0, 32, 32, true);
            animTemp.SetAnimation("Up");
            // Animation names match the Direction names, so dir.ToString() selects "Up", "Down",
            // "Left" or "Right"; Direction.None keeps the "Up" animation set just above.
            if (dir != Direction.None)
            {
                animTemp.SetAnimation(dir.ToString());
            }
            // Position is offset by half of the fixed 32-pixel bullet size: origin (200, 120)
            // becomes (184, 104).
            Vector2 fireOrigin = origin;
            fireOrigin.X -= 16;
            fireOrigin.Y -= 16;
            CH_Bullet tempBullet = new CH_Bullet(animTemp, fireOrigin, 32, 32, "Bullet", Color.Black, parent, dir);
            // The bullet is appended without re-sorting, so it sits at the end of the list; Update
            // and UpdateOnDeath remove it once it becomes inactive.
            actors.Add(tempBullet);
        }

        //This method clears out all the objects from the list, used primarily when reloading a level
        public void ClearObjects()
        {
            // Drops every actor, GameManager.Player1 included; NumCrystals and LevelEnd held by
            // GameManager are not touched here.
            actors.Clear();
        }

        //This method is used to save all the actors in the level
        //This is so that when resetting a level, the actors (can move, can interact) that have been interacted with return to the previous state
        public void Save()
        {
            // Each actor stores its own snapshot; bullets present in the list at that moment are
            // asked to save too.
            for (int i = 0; i < actors.Count; i++)
            {
                actors[i].Save();
            }
        }

        //This method is used to load up all the actors and go back to the previously saved state, the save variables
        public void Load()
        {
            // Each actor restores from its own snapshot, but list entries are neither added nor
            // removed, so bullets fired or removed since Save stay as they are.
            for (int i = 0; i < actors.Count; i++)
            {
                actors[i].Load();
            }
        }

        //This method is used when resetting a level, primarily called when restarting a level and worksa by resetting all variables of the actors to the inital actors, making it so it is like reloading but it avoids processing the file every time
        public void ResetSaves()
        {
            // Forwards to every actor while keeping the list itself, so a restart needs no fresh
            // ProcessCH_Object calls.
            for (int i = 0; i < actors.Count; i++)
            {
                actors[i].ResetSaves();
            }
        }
    }
}
