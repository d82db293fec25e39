/*
 * Two particle effects that register themselves with EffectsManager. LightningZap places five
 * sparks and one spinning zap sprite at a point, retires parts whose ResetCount is above zero, and
 * flags itself for deletion once none remain active. EnergyField keeps a pool of bolts that
 * converge on its centre. The number of live bolts follows a charge timer that rises normally and
 * falls after SetDying(true). Both Draw methods restart the caller's SpriteBatch additively and
 * leave it begun with alpha blending.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
  public class LightningZap : EffectBase
  {
    static int name_count = 0;
    static int max_name_count = 4;

    int numActiveParts;

    public static LightningZap CreateEffect(string _name, Vector2 tileCenterPos)
    {
      // A null name is replaced by one of five rotating names, LightningZap_0 to LightningZap_4,
      // so a sixth unnamed zap reuses the first name.
      if (_name == null)
      {
        _name = "LightningZap_" + name_count;
        name_count++;
        if (name_count > max_name_count)
          name_count = 0;
      }
      LightningZap newEffect = new LightningZap(_name, tileCenterPos);
      EffectsManager.AddEffect(newEffect);
      return newEffect;
    }

    public LightningZap(string _name, Vector2 tileCenterPos)
      : base(_name)
    {
      Pos = tileCenterPos;
      int numBolts = 5;
      for (int i = 0; i < numBolts; ++i)
      {
        // Type 0 marks sparks and type 1 marks the zap sprite; both Draw and ResetPart branch on
        // this value.
        EffectPartBase part = new EffectPartBase(this, 0);

        part.Texture = Game1.sprElectricSpark;
        part.Origin = new Vector2(16, 16);

        part.ColorArray.AddColor(.0f, 1.0f, 1.0f, 1.0f, 1.0f);
        part.ColorArray.AddColor(.1f, 1.0f, 1.0f, 1.0f, 0.0f);
        part.ColorArray.AddColor(.2f, 1.0f, 1.0f, 1.0f, 1.0f);
        part.ColorArray.AddColor(.4f, 1.0f, 1.0f, 1.0f, 0.2f);
        part.ColorArray.AddColor(.5f, 1.0f, 1.0f, 1.0f, 0.8f);
        part.ColorArray.AddColor(.8f, 1.0f, 1.0f, 1.0f, 0.1f);
        part.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);

        m_Parts.Add(part);
      }
      int numZap = 1;
      for (int i = 0; i < numZap; ++i)
      {
        EffectPartBase part = new EffectPartBase(this, 1);

        part.Texture = Game1.sprPlayerZap;
        part.Origin = new Vector2(32, 32);

        part.ColorArray.AddColor(.0f, 1.0f, 1.0f, 1.0f, 0.0f);
        part.ColorArray.AddColor(.1f, 1.0f, 1.0f, 1.0f, 1.0f);
        part.ColorArray.AddColor(.2f, 1.0f, 1.0f, 1.0f, 0.7f);

        part.ColorArray.AddColor(.4f, 0.0f, 0.0f, 0.0f, 1.0f);
        part.ColorArray.AddColor(.5f, 1.0f, 1.0f, 1.0f, 0.7f);
        part.ColorArray.AddColor(.7f, 0.0f, 0.0f, 0.0f, 1.0f);
        part.ColorArray.AddColor(.9f, 1.0f, 1.0f, 1.0f, 0.7f);

        part.ColorArray.AddColor(1.0f, 1.0f, 1.0f, 1.0f, 0.0f);

        m_Parts.Add(part);
      }
      numActiveParts = m_Parts.Count;
    }

    /// <summary>
    /// Parts that are null, of another class or already inactive are ignored. A part whose
    /// ResetCount is above zero is retired instead of respawned, which lets numActiveParts reach
    /// zero.
    /// </summary>
    public override void ResetPart(EffectPart part)
    {
      EffectPartBase partBase = part as EffectPartBase;
      if (partBase == null)
        return;

      if (!partBase.Active)
        return;

      if (partBase.ResetCount > 0)
      {
        partBase.Active = false;
        numActiveParts--;
        return;
      }


      partBase.Age = 0;
      partBase.AgeMax = Utility.RandFloat(1.0f, 2.0f);

      // The zap sits within 2 units of the centre at 64×64 with a slow spin. Sparks start within
      // 10 units and have negative Y velocity, and their width shrinks while their height grows.
      if (partBase.Type == 1)
      {
        partBase.Pos = Pos + new Vector2(Utility.RandFloat(-2, 2), Utility.RandFloat(-2, 2));
        partBase.Dim.X = partBase.Dim.Y = 64;
        partBase.RotVel = Utility.RandFloat(-.2f, .2f);
      }
      else
      {
        partBase.Pos.X = Pos.X + Utility.RandFloat(-10.0f, 10.0f);
        partBase.Pos.Y = Pos.Y + Utility.RandFloat(-10.0f, 10.0f);

        partBase.Vel.X = Utility.RandFloat(-10.0f, 10.0f);
        partBase.Vel.Y = Utility.RandFloat(-20.0f, -10.0f);

        partBase.Dim.X = 30;
        partBase.Dim.Y = 30;

        partBase.DimVel.X = -10;
        partBase.DimVel.Y = 10;

        partBase.RotVel = Utility.RandFloat(-.1f, .1f);
      }

    }

    public override void Update(float dt)
    {
      base.Update(dt);
      // Once every part is retired, the effect flags itself for removal.
      if (numActiveParts <= 0)
        m_RequestDelete = true;
    }
    public override void Draw(SpriteBatch sb)
    {
      // Ends the caller's batch so that sparks draw additively, then restarts it with alpha
      // blending for the zap. The batch is left begun, so the caller's later End still matches.
      sb.End();
      sb.Begin(SpriteSortMode.BackToFront, BlendState.Additive,
        SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

      foreach (EffectPart part in m_Parts)
      {
        EffectPartBase partBase = part as EffectPartBase;
        if (partBase.Type == 0)
          partBase.Draw(sb);
      }

      sb.End();
      sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);

      foreach (EffectPart part in m_Parts)
      {
        EffectPartBase partBase = part as EffectPartBase;
        if (partBase.Type == 1)
          partBase.Draw(sb);
      }
    }
  }

  public class EnergyField : EffectBase
  {
    int maxBolts;
    int allowedBolts;
    int curBolts;

    float chargeTime;
    float curTime;

    bool dying;

    public static EnergyField CreateEffect(string name, Vector2 p,
      int _maxBolts, float _chargeTime)
    {
      EnergyField newEffect = new EnergyField(name, p, _maxBolts, _chargeTime);
      EffectsManager.AddEffect(newEffect);
      return newEffect;
    }

    public EnergyField(string name, Vector2 p, int _maxBolts, float _chargeTime)
      : base(name)
    {
      Pos = p;
      curTime = 0;
      chargeTime = _chargeTime;
      maxBolts = _maxBolts;
      allowedBolts = 0;
      curBolts = 0;
      // The loop starts from the current part count so the pool totals maxBolts. Bolts begin
      // inactive and are switched on only through ResetPart.
      for (int i = m_Parts.Count; i < maxBolts; ++i)
      {
        EffectPartBase p1 = new EffectPartBase(this);
        p1.Active = false;
        p1.Texture = Game1.sprEnergyBolt;
        p1.Origin = new Vector2(8, 8);

        EffectColor c;
        c = new EffectColor();
        // Each bolt gets a random tint with red and green kept above blue, plus a second entry
        // with alpha 0.
        c.Set(Utility.RandFloat(.75f, 1.0f), Utility.RandFloat(.75f, 1.0f), Utility.RandFloat(.55f, .8f), 1.0f);

        p1.ColorArray.AddColor(.0f, c);

        c.a = 0;
        p1.ColorArray.AddColor(1.0f, c);

        m_Parts.Add(p1);
      }
    }

    public override void ResetPart(EffectPart part)
    {
      EffectPartBase partBase = part as EffectPartBase;
      if (partBase == null)
        return;

      // Gates the pool on allowedBolts. At or above the limit, an active bolt is switched off.
      // Below it, the bolt is counted if it was off, and then respawned.
      if (curBolts >= allowedBolts)
      {
        if (partBase.Active)
        {
          partBase.Active = false;
          curBolts--;
        }
        return;
      }

      if (!partBase.Active)
        curBolts++;
      partBase.Active = true;

      int distRand = (-5 + Utility.Rand.Next(11));

      partBase.Rot = Utility.RandFloat(0, MathHelper.TwoPi);
      float cos = (float)Math.Cos(partBase.Rot);
      float sin = (float)Math.Sin(partBase.Rot);

      float velocity = 16 + Utility.RandFloat(0, 50);

      float endVelocity = 20 + Utility.RandFloat(0, 15);

      // A bolt starts 16 to 66 units out along a random angle. Its velocity and acceleration are
      // 20 to 35 and point back at the centre, so bolts converge.
      partBase.Pos = new Vector2(Pos.X + cos * velocity + distRand, Pos.Y + sin * velocity + distRand);

      partBase.Vel = new Vector2(-cos * endVelocity, -sin * endVelocity);
      partBase.Acc = new Vector2(-cos * endVelocity, -sin * endVelocity);

      partBase.Dim.X = 0;
      // Nearer bolts are thicker: a start distance of 16 gives height 16, and one of 66 gives 3.5.
      partBase.Dim.Y = (1.0f - velocity / 80.0f) * 20;

      partBase.DimVel.X = 50;

      partBase.AgeMax = Utility.RandFloat(.25f, 2.0f);
      partBase.Age = 0.0f;
    }

    public override void Update(float dt)
    {
      // The charge time rises, or falls while dying, and is clamped to the range 0 to chargeTime.
      curTime += (dying) ? -dt : dt;

      if (curTime <= 0)
        curTime = 0;
      else if (curTime > chargeTime)
        curTime = chargeTime;

      float perc = curTime / chargeTime;

      // The result is truncated: maxBolts 20 at half charge allows 10. It is set before
      // base.Update, so any resets made there see the new limit.
      allowedBolts = (int)(maxBolts * perc);


      base.Update(dt);
    }

    public void SetDying(bool bDying)
    {
      dying = bDying;
    }

    public override void Draw(SpriteBatch sb)
    {
      sb.End();
      sb.Begin(SpriteSortMode.BackToFront, BlendState.Additive,
        SamplerState.AnisotropicClamp, DepthStencilState.None, RasterizerState.CullNone);

      base.Draw(sb);

      sb.End();
      sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
    }
  }
}
