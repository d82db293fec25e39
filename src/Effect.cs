/*
 * Holds the shared enums that classify actors, enemy and game states, and directions, along with
 * the contracts for particle effects. An Effect owns parts that point back to it through Parent.
 * Effect classes get a part back through ResetPart, cast it to EffectPartBase, and either respawn
 * it or switch it off. RequestDelete is how a finished effect signals that it can be removed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
    internal delegate void Delegate_AnimComplete(string animName);

    /// <summary>
    /// Actor classification that drives interaction rules. For example, CH_Laser stops its beam
    /// without the centre offset on WallSwitch, CrystalDefender and MovableBlock.
    /// </summary>
    internal enum CH_Type
    {
        CrystalBlocker,
        Bullet,
        Crystal,
        CrystalDefender,
        CrystalMirror,
        CrystalSentinel,
        CrystalWarrior,
        DirectionalPanel,
        PressureSwitch,
        OneHitSwitch,
        Laser,
        LevelEnd,
        LockedDoor,
        MovableBlock,
        ShortWall,
        Sleeper,
        WallSwitch,
        Player,
        SavePanel,
        StringMessage,
    }
    internal enum DeathState
    {
        Death_Wait,
        Death_Fade,
        Death_Anim,
        Death_FinalFade,
        Death_End,
    }
    internal enum EnemySearchState
    {
        Idle,
        SpotsPlayer,
        ShootPlayer,
        CaughtPlayer,
    }
    internal enum DefenderState
    {
        Normal,
        Egg,
        EggWarn,
        Invisible,
        InvisibleWarn,
    }
    /// <summary>
    /// CH_Laser hides its impact effect during PlayerDeath, RestartLevel and BeginLevel.
    /// </summary>
    internal enum GameState
    {
        PreGameHold,
        MainMenu,
        HowToPlay,
        Playing,
        Paused,
        EndLevel,
        BeginLevel,
        GameComplete,
        PlayerDeath,
        LevelSummary,
        ChapterSummary,
        RestartLevel,
    }

    internal enum PlayerState
    {
        Normal,
        Pushed,
        Dying,
    }
    /// <summary>
    /// The enum order is Up, Right, Down, Left. CH_Laser and CH_WallSwitch map their own integers
    /// differently: 0 = Left, 1 = Right, 2 = Up, 3 = Down.
    /// </summary>
    internal enum Direction
    {
        Up,
        Right,
        Down,
        Left,
        None
    }

    internal enum VisibleType
    {
        NotVisible,
        HalfVisible,
        FullVisible,
    }
    internal enum SelectQueue
    {
        NextLevel,
        PrevLevel,
        NextChapter,
        PrevChapter,
        None,
    }
    public enum AchievementType
    {
        Chapter,
        Platinum,
    }

    public interface Effect
    {
        string Name { get; }
        bool Visible { get; set; }
        bool RequestDelete { get; }
        /// <summary>
        /// Effects filter the part with an `as` cast and return early on null, so a part of another
        /// type is ignored.
        /// </summary>
        void ResetPart(EffectPart part);
        void Update(float dt);
        void Draw(SpriteBatch sb);
        void OnDestroy();
    }
    public interface EffectPart
    {
        Effect Parent { get; }
        void Update(float dt);
        void Draw(SpriteBatch sb);
    }
}
