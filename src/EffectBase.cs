using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Crystal_Hunters
{
  public class EffectBase : Effect
  {
    protected string m_Name;
    protected bool m_bVisible;
    protected bool m_RequestDelete;
    protected List<EffectPart> m_Parts;
    //orign is handled by the parts

    public Vector2 Pos;

    /// CONSTRUCTORS
    public EffectBase(string name)
    {
      m_Name = name;
      m_bVisible = true;
      m_Parts = new List<EffectPart>();

    }
    /// CONSTRUCT END

    ////////////////////////////* Members Below *--------------------------

    public virtual bool Visible
    {
      set { m_bVisible = value; }
      get { return m_bVisible; }
    }

    public virtual string Name
    {
      get { return m_Name; }
    }


    /// <summary>
    /// Only read here. Derived effects set m_RequestDelete when they are finished.
    /// </summary>
    public virtual bool RequestDelete
    {
      get { return m_RequestDelete; }
    }
    /// <summary>
    /// Used when there is an effect that involves reactivating parts.
    /// </summary>
    /// <param name="part"></param>
    public virtual void ResetPart(EffectPart part)
    {
      // Parts of any other type are left unchanged. Only the position is reset; motion and age
      // stay as they were.
      EffectPartBase temp = part as EffectPartBase;
      if (temp != null)
      {
        temp.Pos = this.Pos;
      }
      return;
    }
    public virtual void Update(float dt)
    {
      // Parts must not add to or remove from m_Parts during their update, because foreach over a
      // List throws if the list changes.
      foreach (EffectPart it in m_Parts)
      {
        it.Update(dt);
      }
    }

    public virtual void Draw(SpriteBatch sb)
    {
      foreach (EffectPart it in m_Parts)
      {
        it.Draw(sb);
      }
    }

    /// <summary>
    /// Does special stuff on destruction
    /// </summary>
    public virtual void OnDestroy()
    {
      return;
    }

  }//End Of Class
}//End Of Namespace
