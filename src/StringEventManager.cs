/*
 * Stores tutorial and level messages as named lists of two-line blurbs and plays them one page at
 * a time in a word bubble. Initialize fills a static table keyed by event name. PostEvent looks up
 * a name, marks that list started, shows its first page through DisplayBlurb and locks character
 * input. Update watches for key presses: one press finishes typing the current page, the next
 * moves to the following page through CycleBlurb, and a press on the finished last page removes
 * the bubble and unlocks input. A list plays only once until ResetBlurbs clears every Started
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    /// <summary>
    /// All state is static, so the whole game has one table, at most one active list and at most
    /// one bubble.
    /// </summary>
    public static class StringEventManager
    {
        /// <summary>
        /// Typing speed that turns a page's letter count into a display time. DisplayBlurb resets
        /// it to 1 if it is ever zero or negative.
        /// </summary>
        private static float LettersPerSecond = 30f;
        /// <summary>
        /// Maps an event name to its pages. Keys must be unique, because Dictionary.Add throws on a
        /// repeated key, and lookups are case-sensitive.
        /// </summary>
        private static Dictionary<string, StringBlurbList> m_StrTable = new Dictionary<string, StringBlurbList>();
        /// <summary>
        /// The bubble effect on screen. It is null while no message is shown and is reused for
        /// later pages and later lists rather than created again.
        /// </summary>
        private static WordBubble m_WordBubble;
        /// <summary>
        /// The list being shown. It stays set after its bubble closes, until another PostEvent
        /// replaces it or ResetBlurbs clears it.
        /// </summary>
        private static StringBlurbList m_CurrentSBL;

        /// <summary>
        /// Must run once before any PostEvent. A second call throws ArgumentException, because each
        /// Add below repeats a key already in the table.
        /// </summary>
        public static void Initialize()
        {
            //========================
            //Build test
            //========================
            StringBlurbList sbl = new StringBlurbList();
            sbl.Add(new StringBlurb("Push this block over to one of the", "switches at to top left or right."));
            // This key is the name a game event passes to PostEvent. An event whose name is not in
            // the table shows nothing.
            m_StrTable.Add("SE_TEST1", sbl);

            StringBlurbList sbl2 = new StringBlurbList();
            sbl2.Add(new StringBlurb("The red crystal is surrounded by 5", "string events.  You hit one."));
            sbl2.Add(new StringBlurb("Don't worry, this message will only", "display once per a message tag."));
            sbl2.Add(new StringBlurb("This message has more than one", "page.  Isn't that cool!"));
            sbl2.Add(new StringBlurb("Also notice you can't move", "... ... ... ... Sucks to be you."));
            sbl2.Add(new StringBlurb("Anyway, pick up the red crystal.", "You can shoot things with it!"));
            sbl2.Add(new StringBlurb("Try shooting the stump guy", "below you."));
            // SE_TEST2 has six pages. Each page takes one press to finish typing and another to
            // advance, and a press on the finished sixth page closes the bubble.
            m_StrTable.Add("SE_TEST2", sbl2);

            StringBlurbList sbl3 = new StringBlurbList();
            sbl3.Add(new StringBlurb("By this time you've probably beaten", "the level.  Good for you."));            
            sbl3.Add(new StringBlurb("I'm gonna test message length.", "Here we go...."));
            // Both lines are 35 characters, so Len is 70 and DisplayBlurb gives this page 70 ×
            // (1/30) ≈ 2.33 seconds to type.
            sbl3.Add(new StringBlurb("Word Word Word Word Word Word...MAX", "0123456789 0123456789 0123456789 34"));
            sbl3.Add(new StringBlurb("Oh... and your probably gonna shoot", "your last crystal now..."));
            m_StrTable.Add("SE_TEST3", sbl3);
            //========================
            //Level 1
            //========================
            InitLevel1();
            //========================
            //Level 2
            //========================
            InitLevel2();
            //========================
            //Level 3
            //========================
            InitLevel3();
            //========================
            //Level 4
            //========================
            InitLevel4();
            //========================
            //Level 5
            //========================
            InitLevel5();
            //========================
            //Level 6
            //========================
            StringBlurbList sbl6 = new StringBlurbList();
            // An empty second line adds nothing to Len. This page's time comes from the first line
            // alone: 30 letters at 30 per second is 1 second.
            sbl6.Add(new StringBlurb("Remember, Stumps will respawn!", ""));
            sbl6.Add(new StringBlurb("Use their stubbornness to your", "advantage!"));
            m_StrTable.Add("SE_LEVEL_2_4_1", sbl6);
        }
        /// <summary>
        /// Each InitLevel method only adds lists to the shared table. They therefore share
        /// Initialize's run-once rule, and none may reuse a key added elsewhere.
        /// </summary>
        public static void InitLevel1()
        {
            StringBlurbList sblL1RoomEmtpy = new StringBlurbList();
            sblL1RoomEmtpy.Add(new StringBlurb("Look at you kids, all grown up,", "out on your first crystal hunt."));
            sblL1RoomEmtpy.Add(new StringBlurb("Makes your Grampa Buckley proud.", ""));
            sblL1RoomEmtpy.Add(new StringBlurb("You know, I was quite the hunter", "back in my day."));
            sblL1RoomEmtpy.Add(new StringBlurb("Since you're just starting out,", "it'll be my job to guide you."));
            sblL1RoomEmtpy.Add(new StringBlurb("Your job as a Crystal Hunter is to", "collect lots of crystals!"));
            sblL1RoomEmtpy.Add(new StringBlurb("You're here in the caves, where", "you can find a ton of crystals."));
            sblL1RoomEmtpy.Add(new StringBlurb("Seriously, they're everywhere.", ""));
            sblL1RoomEmtpy.Add(new StringBlurb("There's one right in front of you!", ""));
            sblL1RoomEmtpy.Add(new StringBlurb("Use the Movement Keys to move and", "pick up your first crystal!"));
            sblL1RoomEmtpy.Add(new StringBlurb("Pause the game and view the Help", "if you need to learn the controls."));
            // Pages play in the order they are added. With ten pages here, Finished stays false
            // until CurrentBlurb reaches index 9, and only then can a press close the bubble.
            m_StrTable.Add("SE_LEVEL_0_1_1", sblL1RoomEmtpy);

            StringBlurbList sblL1Cry1 = new StringBlurbList();
            sblL1Cry1.Add(new StringBlurb("Ah, the sound of success.", "These crystals are full of magick."));
            sblL1Cry1.Add(new StringBlurb("But don't get too cocky.", "That one was easy."));
            sblL1Cry1.Add(new StringBlurb("Sometimes your way will be blocked", "by doors."));
            sblL1Cry1.Add(new StringBlurb("Doors are opened by pressing", "switches."));
            sblL1Cry1.Add(new StringBlurb("Try stepping on the switch", "just ahead."));
            // Keys name game objects as well as SE_ markers. Whatever name an event passes must
            // match exactly, case included.
            m_StrTable.Add("Crystal_1_2", sblL1Cry1);

            StringBlurbList sblL1Switch1 = new StringBlurbList();
            sblL1Switch1.Add(new StringBlurb("See how it opened the door?", "This switch will stay on forever."));
            sblL1Switch1.Add(new StringBlurb("Some switches have to be held to", "stay on."));
            sblL1Switch1.Add(new StringBlurb("You have to find something to hold", "those kind of switches down."));
            sblL1Switch1.Add(new StringBlurb("Try moving the box in the next", "room onto the switch."));
            sblL1Switch1.Add(new StringBlurb("Oh, if you move the box into a bad", "place, press the Undo button."));
            sblL1Switch1.Add(new StringBlurb("Don't ask me how it works,", "it just does!"));
            m_StrTable.Add("Switch_1_1_3", sblL1Switch1);

            StringBlurbList sblL1Cry2 = new StringBlurbList();
            sblL1Cry2.Add(new StringBlurb("Now that you have all the crystals,", "the door to the next room unlocked."));
            sblL1Cry2.Add(new StringBlurb("That wasn't so hard, was it?", ""));
            sblL1Cry2.Add(new StringBlurb("Move along, it's going to get", "harder."));
            m_StrTable.Add("Crystal_1_4", sblL1Cry2);
        }
        /// <summary>
        /// Adds this level's four lists. The key names must differ from every other key in the
        /// table.
        /// </summary>
        public static void InitLevel2()
        {
            StringBlurbList sblL2RoomEmpty = new StringBlurbList();
            sblL2RoomEmpty.Add(new StringBlurb("Remember how I said the crystals", "were full of magick?"));
            sblL2RoomEmpty.Add(new StringBlurb("Some crystals contain powerful", "abilities."));
            sblL2RoomEmpty.Add(new StringBlurb("These powerful crystals are", "colored red."));
            sblL2RoomEmpty.Add(new StringBlurb("Pick up a Red Crystal now.", ""));
            m_StrTable.Add("SE_LEVEL_0_2_1", sblL2RoomEmpty);

            StringBlurbList sblL2Cry1 = new StringBlurbList();
            sblL2Cry1.Add(new StringBlurb("Oh, it's been years since I've seen", "this power."));
            sblL2Cry1.Add(new StringBlurb("See the orbs spinning around you?", ""));
            sblL2Cry1.Add(new StringBlurb("You can fire the crystal's energy", "by pressing the Action button."));
            sblL2Cry1.Add(new StringBlurb("See that Stump guy blocking your", "path?"));
            sblL2Cry1.Add(new StringBlurb("No one likes those guys. They just", "get in the way."));
            sblL2Cry1.Add(new StringBlurb("Shoot them twice to get rid of", "them."));
            m_StrTable.Add("Crystal_2_2", sblL2Cry1);

            StringBlurbList sblL2Cry2 = new StringBlurbList();
            sblL2Cry2.Add(new StringBlurb("The Stumps are pretty persistent.", ""));
            sblL2Cry2.Add(new StringBlurb("That one you just shot will be", "back."));
            sblL2Cry2.Add(new StringBlurb("A clever Hunter can use that as an", "advantage in certain puzzles."));
            sblL2Cry2.Add(new StringBlurb("But mostly, the Stumps are just", "being stubborn."));
            m_StrTable.Add("Crystal_2_6", sblL2Cry2);

            StringBlurbList sblL2Board = new StringBlurbList();
            sblL2Board.Add(new StringBlurb("Watch out for arrows on the ground.", ""));
            sblL2Board.Add(new StringBlurb("There is some magick that makes it", "impossible to go against the arrow."));
            sblL2Board.Add(new StringBlurb("Make sure you finish any business", "on this side before going past."));
            sblL2Board.Add(new StringBlurb("Remember, if you make a mistake,", "press the Undo button."));
            m_StrTable.Add("SE_LEVEL_2_4", sblL2Board);

            StringBlurbList sblL2Stump = new StringBlurbList();
            sblL2Stump.Add(new StringBlurb("Remember how I told you to shoot", "the Stumps twice?"));
            sblL2Stump.Add(new StringBlurb("Well, forget that for now.", ""));
            sblL2Stump.Add(new StringBlurb("After being shot once, Stumps can", "be moved just like a box."));
            sblL2Stump.Add(new StringBlurb("I guess in that way, they really", "are a Hunters best friend."));
            sblL2Stump.Add(new StringBlurb("I mean, look at their face.", ""));
            sblL2Stump.Add(new StringBlurb("They're...so...encha...", "What? Where am I? Who?"));
            sblL2Stump.Add(new StringBlurb("Oh, yeah, Stumps.", ""));
            sblL2Stump.Add(new StringBlurb("Be quick to move them where you", "need them!"));
            sblL2Stump.Add(new StringBlurb("They'll re-root themselves after", "a few seconds!"));
            sblL2Stump.Add(new StringBlurb("Oh, and don't look them in the", "eyes. *shiver*"));
            // Ten pages, so this list takes up to twenty presses: one to finish typing and one to
            // advance or close on each page.
            m_StrTable.Add("SE_LEVEL_2_5", sblL2Stump);
        }
        /// <summary>
        /// Adds this level's four lists to the same table.
        /// </summary>
        public static void InitLevel3()
        {
            StringBlurbList sblL3RoomEmpty = new StringBlurbList();
            sblL3RoomEmpty.Add(new StringBlurb("This is where things get dangerous.", "See that box over there?"));
            sblL3RoomEmpty.Add(new StringBlurb("We call those Sentinels.", ""));
            sblL3RoomEmpty.Add(new StringBlurb("It might look cool, but step into", "its view, and it'll end you."));
            sblL3RoomEmpty.Add(new StringBlurb("No one knows where they came from,", "but they're great at their job."));
            sblL3RoomEmpty.Add(new StringBlurb("That job being protecting the", "Crystals, of course."));
            sblL3RoomEmpty.Add(new StringBlurb("Don't worry now, though. You're", "safe behind this wall."));
            sblL3RoomEmpty.Add(new StringBlurb("But Sentinels are crafty.", "He can sense you're close..."));
            m_StrTable.Add("SE_LEVEL_0_3_1", sblL3RoomEmpty);

            StringBlurbList sblL3Sentinel = new StringBlurbList();
            sblL3Sentinel.Add(new StringBlurb("Crystals and Boxes are as good as", "walls when moving past Sentinels."));
            sblL3Sentinel.Add(new StringBlurb("Try walking on the right of the", "Crystal below and see for yourself."));
            m_StrTable.Add("SE_LEVEL_3_2", sblL3Sentinel);

            StringBlurbList sblL3Crystal = new StringBlurbList();
            sblL3Crystal.Add(new StringBlurb("Good job!", ""));
            sblL3Crystal.Add(new StringBlurb("Always look twice before picking", "up a Crystal."));
            sblL3Crystal.Add(new StringBlurb("It could be the only thing standing", "between you and a Sentinel."));
            m_StrTable.Add("Crystal_3_4", sblL3Crystal);

            StringBlurbList sblL3Warrior = new StringBlurbList();
            sblL3Warrior.Add(new StringBlurb("That wispy guy up ahead is called", "a Warrior."));
            sblL3Warrior.Add(new StringBlurb("Just like the Sentinels, getting", "caught in his glare is deadly."));
            sblL3Warrior.Add(new StringBlurb("They're a little more ambitious", "than Sentinels, though."));
            sblL3Warrior.Add(new StringBlurb("You'll always see them moving", "back and forth and back and forth."));
            sblL3Warrior.Add(new StringBlurb("and back and forth and back and...", "Sorry, where was I?"));
            sblL3Warrior.Add(new StringBlurb("Oh, yeah, Warrior's are kinda", "stupid. Easy to block in."));
            sblL3Warrior.Add(new StringBlurb("Just use a box or a Stump to", "trap them and go about your day."));
            m_StrTable.Add("SE_LEVEL_3_3", sblL3Warrior);
        }
        public static void InitLevel4()
        {
            StringBlurbList sblL4RoomEmpty = new StringBlurbList();
            sblL4RoomEmpty.Add(new StringBlurb("Oh, look! Lasers!", ""));
            sblL4RoomEmpty.Add(new StringBlurb("Why, I remember my first encounter", "with Lasers on the hunt."));
            sblL4RoomEmpty.Add(new StringBlurb("The red Pedestal to your right is", "a Laser Base."));
            sblL4RoomEmpty.Add(new StringBlurb("The white Pedestal to your left is", "a de-activated Laser Switch."));
            sblL4RoomEmpty.Add(new StringBlurb("Generally, you want the Laser to", "hit the Laser Switch."));
            sblL4RoomEmpty.Add(new StringBlurb("But how do you activate a Laser,", "you ask?"));
            sblL4RoomEmpty.Add(new StringBlurb("Same way you activate everything!", "Find a switch!"));
            m_StrTable.Add("SE_LEVEL_0_4_1", sblL4RoomEmpty);

            StringBlurbList sblLS4Room1 = new StringBlurbList();
            sblLS4Room1.Add(new StringBlurb("PEW PEW!", ""));
            sblLS4Room1.Add(new StringBlurb("That Laser Switch just opened a", "door somewhere!"));
            m_StrTable.Add("Laser_1_Switch_4_2", sblLS4Room1);

            StringBlurbList sblLS4Room2 = new StringBlurbList();
            sblLS4Room2.Add(new StringBlurb("Hmm, Blockers. I'll bet this switch", "will release them."));
            sblLS4Room2.Add(new StringBlurb("Well, no better way to learn than", "to do."));
            sblLS4Room2.Add(new StringBlurb("Go ahead. Hit the Switch!", ""));
            sblLS4Room2.Add(new StringBlurb("You can trust your Grampa Buckley!", ""));
            m_StrTable.Add("SE_LEVEL_4_3", sblLS4Room2);

            StringBlurbList sblLS4Room2_2 = new StringBlurbList();
            sblLS4Room2_2.Add(new StringBlurb("Hahahohoho!", ""));
            sblLS4Room2_2.Add(new StringBlurb("Did that give you a jump?", "Ha!"));
            sblLS4Room2_2.Add(new StringBlurb("Ohhh...haa", "Don't worry!"));
            sblLS4Room2_2.Add(new StringBlurb("Blockers are a nuisance, but they", "can't hurt ya."));
            sblLS4Room2_2.Add(new StringBlurb("But, if one manages to catch you", "in a tight spot, remember to Undo!"));
            m_StrTable.Add("Laser_2_Switch_4_4", sblLS4Room2_2);
        }
        /// <summary>
        /// Adds this level's four lists. Each has at least one page, which GetBlurb needs.
        /// </summary>
        public static void InitLevel5()
        {
            StringBlurbList sblL5RoomEmpty = new StringBlurbList();
            sblL5RoomEmpty.Add(new StringBlurb("As you can see here, some Lasers", "are on by default."));
            sblL5RoomEmpty.Add(new StringBlurb("This is dangerous, because one", "touch from a Laser can kill."));
            sblL5RoomEmpty.Add(new StringBlurb("Most monsters die by Lasers, too.", "Warriors, Sentinels..."));
            sblL5RoomEmpty.Add(new StringBlurb("Stumps and Blockers are safe,", "though. But not you!"));
            sblL5RoomEmpty.Add(new StringBlurb("You'll have to block these with a", "Box or a Stump to get past."));
            sblL5RoomEmpty.Add(new StringBlurb("You can even block two lasers at", "the same time with one Box!"));
            sblL5RoomEmpty.Add(new StringBlurb("Try that now.", ""));
            m_StrTable.Add("SE_LEVEL_0_5_1", sblL5RoomEmpty);

            StringBlurbList sblL5Mirror = new StringBlurbList();
            sblL5Mirror.Add(new StringBlurb("Good job!", ""));
            sblL5Mirror.Add(new StringBlurb("See that golden thing ahead?", "That's a Mirror."));
            sblL5Mirror.Add(new StringBlurb("Mirrors can redirect a Laser beam", "in a new direction."));
            sblL5Mirror.Add(new StringBlurb("A lot of times during your hunt,", "you'll have to use Mirrors."));
            sblL5Mirror.Add(new StringBlurb("For your first try, this one's", "easy."));
            sblL5Mirror.Add(new StringBlurb("Use the mirror to activate the", "switch around the corner."));
            m_StrTable.Add("SE_LEVEL_5_2", sblL5Mirror);

            StringBlurbList sblL5SwitchFinal = new StringBlurbList();
            sblL5SwitchFinal.Add(new StringBlurb("Amazing!", ""));
            sblL5SwitchFinal.Add(new StringBlurb("Now go on ahead, I've got one last", "thing to teach you."));
            m_StrTable.Add("Switch_1_5_4", sblL5SwitchFinal);

            StringBlurbList sblL5Sleeper = new StringBlurbList();
            sblL5Sleeper.Add(new StringBlurb("Up ahead is what's called", "a Sleeper."));
            sblL5Sleeper.Add(new StringBlurb("They're a sort of last defense for", "the Crystals."));
            sblL5Sleeper.Add(new StringBlurb("As soon as the last Crystal is", "gone, they wake up and chase you!"));
            sblL5Sleeper.Add(new StringBlurb("Be quick, cause one touch from a", "Sleeper means lights out for you!"));
            sblL5Sleeper.Add(new StringBlurb("Get it? Light's out? Sleeper?", "Haa!"));
            sblL5Sleeper.Add(new StringBlurb("Anyway, this is it.", "You're on your own after this one."));
            sblL5Sleeper.Add(new StringBlurb("Good luck, and do your", "Grampa Buckley proud!"));
            m_StrTable.Add("SE_LEVEL_5_3", sblL5Sleeper);
        }
        //Queue the requested blurb to be displayed
        public static void PostEvent(string se)
        {
            // Unknown names fall through and do nothing, so character input is not locked.
            if (m_StrTable.ContainsKey(se))
            {
                StringBlurbList sbl = m_StrTable[se];
                
                //Don't do anything if the SBL has been started already.
                if (sbl.Started)
                    return;
                //Let them know it's been started and the manager knows it's in progress
                sbl.Started = true;
                // Started is set before display and stays true until ResetBlurbs, so later posts
                // of the same name are ignored. Assigning here replaces any other list still on
                // screen, and DisplayBlurb then reuses its bubble.
                m_CurrentSBL = sbl;
                
                //Send words to display
                DisplayBlurb();

                //Lock player input during this time...
                GameHelper.LockCharacterInput = true;
            }
        }

        //Reset all the blurbs to start over.
        public static void ResetBlurbs()
        {
            // Returns every list to its first page with Started cleared, so each event can play
            // again.
            foreach(KeyValuePair<string, StringBlurbList> kvp in m_StrTable)
            {
                kvp.Value.Reset();
            }
            // Unlocks input even if a message was mid-display when the reset happened.
            GameHelper.LockCharacterInput = false;
            m_CurrentSBL = null;
            // Only the reference is dropped. The next DisplayBlurb builds a fresh bubble through
            // WordBubble.CreateEffect.
            m_WordBubble = null;
        }

        //Check input, input as ok'd all is good.
        public static void Update(GameTime gt)
        {
            // Acts only on a key press outside the Paused state. While paused, presses are ignored
            // and the message waits.
            if(InputHelper.AnyKeyPressed() && GameManager.GameState != GameState.Paused)
            {
                // Both must be set. After the last page closes, the bubble is null, so further
                // presses do nothing until the next PostEvent.
                if (m_WordBubble != null && m_CurrentSBL != null)
                {
                    // A press on a page that is still typing only finishes it. Moving on needs a
                    // second press, so one press never both reveals and skips a page.
                    if (m_WordBubble.IsComplete())
                    {
                        //time to stop...or continue to the next one
                        if (m_CurrentSBL.Finished)
                        {
                            //Hopefully we get input back to the player after this...
                            GameHelper.LockCharacterInput = false;
                            //Stop it from collecting in game time after this..
                            GameManager.inGameTimer = 0;
                            //Clear effect
                            EffectsManager.RemoveByName(m_WordBubble.Name);
                            // With the reference cleared, the next PostEvent creates a new bubble
                            // instead of calling Reuse on the removed one, and later presses skip
                            // this whole block.
                            m_WordBubble = null;
                        }
                        else
                        {
                            //Cycle it
                            CycleBlurb();
                        }
                    }
                    else
                    {
                        // The page index is not touched here, so the same page stays on screen
                        // until the next press.
                        m_WordBubble.ForceComplete();
                    }
                }
                
            }
        }

        //Set the flag to push the next one to the player
        public static void CycleBlurb()
        {
            // Does nothing without an active list. The list clamps its index at the last page, so
            // a call past the end shows the last page again instead of reading outside the list.
            if (m_CurrentSBL != null)
            {
                m_CurrentSBL.CycleBlurb();
                DisplayBlurb();
            }
        }

        //Resend it to the WordBubble with the next set of words
        public static void DisplayBlurb()
        {
            //Send words to display
            if (m_CurrentSBL != null)
            {
                // Throws if the list has no pages, since GetBlurb indexes Blurbs directly. Every
                // list built in Initialize has at least one page.
                StringBlurb sb = m_CurrentSBL.GetBlurb();
                // Guards the division below: a zero speed would give an infinite time, and a
                // negative speed a negative one.
                if (LettersPerSecond <= 0) LettersPerSecond = 1.0f;
                // Seconds to type the page, computed as Len × (1 / LettersPerSecond). For example,
                // "Good job!" with an empty second line is 9 letters, giving 9 × (1/30) = 0.3
                // seconds.
                float fMessageTime = sb.Len * (1.0f / LettersPerSecond);
                // Reuse keeps one bubble on screen across pages and across lists. CreateEffect
                // runs only for the first page after the bubble was cleared.
                if (m_WordBubble != null)
                    m_WordBubble.Reuse(sb.Line1, sb.Line2, fMessageTime);
                else
                    m_WordBubble = WordBubble.CreateEffect("String Blurb Bubble", sb.Line1, sb.Line2, fMessageTime);
            }
        }
    }

    /// <summary>
    /// One page of a message: two text lines plus their combined letter count, which sets how long
    /// the bubble takes to type the page.
    /// </summary>
    public class StringBlurb
    {
        public string Line1;
        public string Line2;
        public int Len;

        public StringBlurb(string l1, string l2)
        {
            Line1 = l1;
            Line2 = l2;

            // Counts every character of both lines, including spaces and punctuation. A null line
            // would throw here, so an empty line is passed as "". Example: ("Amazing!", "") gives
            // 8.
            Len = Line1.Length + Line2.Length;
        }
    }

    /// <summary>
    /// Holds one event's pages plus the playback state that PostEvent, Update and CycleBlurb read:
    /// the current page, whether it is the last, and whether the list has already played.
    /// </summary>
    public class StringBlurbList
    {
        public List<StringBlurb> Blurbs; //Blurbs to display
        public int CurrentBlurb; //Index to the current blurb to display
        public bool Finished; //All the blurbs are complete
        public bool Started; //Prevent reentry from game events

        /// <summary>
        /// An empty list counts as Finished. Add clears the flag once a second page means the
        /// current page is no longer the last.
        /// </summary>
        public StringBlurbList()
        {
            Blurbs = new List<StringBlurb>();
            CurrentBlurb = 0;
            Finished = true;
            Started = false;
        }

        public void Add(StringBlurb blurb)
        {
            Blurbs.Add(blurb);
            // Finished means the current page is the last one. With CurrentBlurb at 0, one page
            // gives 0 < 0, which is false, so Finished is true; two pages give 0 < 1, so Finished
            // becomes false.
            if (CurrentBlurb < Blurbs.Count - 1)
                Finished = false;
            else
                Finished = true;
        }

        public StringBlurb GetBlurb()
        {
            // There is no bounds check, so an empty list throws ArgumentOutOfRangeException.
            // Otherwise CycleBlurb's clamp keeps the index valid.
            StringBlurb b = Blurbs[CurrentBlurb];

            return b;
        }

        public void CycleBlurb()
        {
            // Trace with three pages: 0→1 leaves Finished false, and 1→2 sets it true because page
            // 2 is the last. A further call moves to 3 and is clamped back to 2.
            CurrentBlurb++;
            if (CurrentBlurb < Blurbs.Count - 1)
                Finished = false;
            else
                Finished = true;

            //Prevent overrun
            if (CurrentBlurb >= Blurbs.Count)
                CurrentBlurb = Blurbs.Count - 1;
        }

        public void Reset()
        {
            // Restores the state the list had after Initialize, so the next PostEvent plays it
            // from the first page.
            CurrentBlurb = 0;
            Started = false;
            // Finished is recomputed rather than set to false, so a one-page list closes on the
            // first press after its page finishes typing.
            if (CurrentBlurb < Blurbs.Count - 1)
                Finished = false;
            else
                Finished = true;
        }
    }
}
