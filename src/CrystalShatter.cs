/*
 * Spawns a short burst of 10 shard parts and 3 spark parts at a point and registers it with
 * EffectsManager. The duration is so small that the first Update of at least 0.00001 seconds marks
 * the effect as dying; from then on each ResetPart call on an active part switches it off and
 * lowers numActiveParticles. Once that count reaches zero, Update sets the delete request.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
  public class CrystalShatter : EffectBase
  {
    private float duration;
    private float age;
    private bool dying;

    /// <summary>
    /// Starts at 10 shards, then 3 sparks are added, giving 13. Only ResetPart lowers it, once per
    /// active part it switches off while dying.
    /// </summary>
    int numActiveParticles;

    // need name to search for this at later time
    static int name_count;

    //Will Add To The EffectManager
    public static CrystalShatter CreateEffect(string name, Vector2 p)
    {
      if (name == null)
      {
        // generate a unique name; can't allow an effect with a null name!
        name = "ShatterEffect_" + name_count;
        // Generated names run from ShatterEffect_0 to ShatterEffect_100. The increment to 101
        // wraps the counter to 0, so names repeat after 101 unnamed effects.
        ++name_count;
        if (name_count > 100)
          name_count = 0;
      }
      CrystalShatter shatter = new CrystalShatter(name, p);
      EffectsManager.AddEffect(shatter);
      return shatter;
    }
    public CrystalShatter(string name, Vector2 p)
      : base(name)
    {

      age = 0.0f;
      //the shatter completes upon last particle completion
      duration = .00001f;
      dying = false;
      //number of sparks/shard particles does not need to add to this.
      Pos = p;
      numActiveParticles = 10;
      //PARTICLES
      for (int i = 0; i < numActiveParticles; ++i)
      {
        EffectPartBase tempPart = new EffectPartBase(this);
        tempPart.Texture = Game1.sprCrystalShatter;
        tempPart.Origin = new Vector2(4f, 4f);
        tempPart.ColorArray.AddColor(1f, 1f, 1f, 1f, 1f);
        this.m_Parts.Add(tempPart);
      }
      //Sparks
      int spark_number = 3;
      // Sparks count toward the total, so deletion also waits for all three sparks to be switched
      // off.
      numActiveParticles += spark_number;
      for (int i = 0; i < spark_number; ++i)
      {
        EffectPartBase tempPart = new EffectPartBase(this, 1);
        tempPart.Texture = Game1.sprSpark;
        tempPart.Origin = new Vector2(16f, 16f);
        EffectColor tempColor = new EffectColor();
        tempColor.Set(Utility.RandFloat(0.9f, 1.0f),
                      Utility.RandFloat(0.5f, 0.9f),
                      Utility.RandFloat(0.0f, 0.1f),
                      1.0f);
        tempPart.ColorArray.AddColor(0.0f, tempColor);
        this.m_Parts.Add(tempPart);
      }

    }//End of constructor
    /// <summary>
    /// Handles the resetting of particles. i.e. where it starts on reset
    /// </summary>
    /// <param name="part"></param>
    public override void ResetPart(EffectPart part)
    {
      EffectPartBase dynPart = part as EffectPartBase;
      if (dynPart == null)
        return;

      if (!dynPart.Active)
        return;

      // Parts are not respawned once dying is set. Each one drops out when it is next reset.
      if (dying)
      {
        dynPart.Active = false;
        --numActiveParticles;
        return;
      }
      //Reactivate

      int var = (int)Utility.RandFloat(-2f, 2f);
      dynPart.Rot = Utility.RandFloat(0f, MathHelper.TwoPi);
      dynPart.RotVel = MathHelper.Pi * Utility.RandFloat(-1.0f, 1.0f);

      if (dynPart.Type == 0)
      {
        dynPart.Vel.X = Utility.RandFloat(-100f, 100f);
        dynPart.Vel.Y = Utility.RandFloat(-100f, 100f);
        // Shard acceleration is set to the exact opposite of the random starting velocity.
        dynPart.Acc = dynPart.Vel * -1;
      }
      else
      {
        dynPart.Vel.X = dynPart.Vel.X = 0;
      }

      // The same offset is added to X and Y, so the start point shifts only along the diagonal.
      dynPart.Pos = this.Pos + new Vector2(var, var);

      if (dynPart.Type == 0)
      {
        dynPart.Dim.X = dynPart.Dim.Y = Utility.RandFloat(10f, 16f);
      }
      else
      {
        dynPart.Dim.X = dynPart.Dim.Y = 2f;
        // Sparks start 2 units wide and grow by 100 to 200 units per second.
        dynPart.DimVel.X = dynPart.DimVel.Y = Utility.RandFloat(100f, 200f);
      }

      dynPart.AgeMax = Utility.RandFloat(0.1f, 0.3f);
      dynPart.Age = 0.0f;
    }//*******************END OF Reset PART*****************

    public override void Update(float dt)
    {
      age += dt;
      // Any dt of 0.00001 or more sets dying on the first call.
      if (age >= duration)
      {
        age = duration;
        dying = true;
        if (numActiveParticles <= 0)
        {
          m_RequestDelete = true;
        }
      }
      base.Update(dt);
    }

    public override void Draw(SpriteBatch sb)
    {
      base.Draw(sb);
    }
  }
}
