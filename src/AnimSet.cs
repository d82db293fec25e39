/*
 * Plays sprite-sheet animations cut from one texture. Each Animation describes a block of grid
 * cells plus its timing, looping and direction. AnimSet selects one by name, steps its cell on
 * Update once enough scaled game time has passed, and rebuilds DrawArea, the source rectangle that
 * every Draw overload passes to SpriteBatch. An animation must be added and selected first,
 * because the starting placeholder never advances. Save and Load keep a rolling list of playback
 * snapshots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Crystal_Hunters
{
  class Animation
  {
    public string Name;
    public float FrameRate;
    public int NumFrames;
    public int NumRows;
    public int BaseX;
    public int BaseY;
    public int DrawWidth;
    public int DrawHeight;
    public bool Repeat;
    public bool Reverse;

    public Animation(string animName, float frameRate, int numFrames, int numRows, int baseX, int baseY, int drawWidth, int drawHeight, bool repeat, bool reverse)
    {
      Name = animName;
      // Stored as seconds per frame, so a rate of 10 gives 0.1. A rate of 0 gives positive
      // infinity, and that animation never advances.
      FrameRate = 1f / frameRate;
      // Stored as the offset of the last column from BaseX: 4 frames with BaseX 2 become 3, which
      // covers columns 2 to 5.
      NumFrames = (numFrames == 0) ? 0 : numFrames-1;
      NumRows = numRows;
      BaseX = baseX;
      BaseY = baseY;
      DrawWidth = drawWidth;
      DrawHeight = drawHeight;
      Repeat = repeat;
      Reverse = reverse;
    }
  }

  /// <summary>
  /// The Animation is held by reference, while the Rectangle and Vector2 are copied.
  /// </summary>
  class AnimSetSaveState
  {
    public Animation s_current;
    public int s_frameX;
    public int s_frameY;
    public Rectangle s_DrawArea;
    public float s_currentFrameTime;
    public Vector2 s_origin;

    public AnimSetSaveState(Animation current, int frameX, int frameY, Rectangle DrawArea, float currentFrameTime, Vector2 origin)
    {
      s_current = current;
      s_frameX = frameX;
      s_frameY = frameY;
      s_DrawArea = DrawArea;
      s_currentFrameTime = currentFrameTime;
      s_origin = origin;
    }
  }

  class AnimSet
  {
    public event Delegate_AnimComplete OnAnimComplete;

    private void RaiseOnAnimComplete()
    {
      if (OnAnimComplete != null)
        OnAnimComplete(current.Name);
    }

    public Texture2D Texture;
    List<Animation> animations;

    Animation current;
    int frameX, frameY;

    float currentFrameTime;
    public Rectangle DrawArea;
    Vector2 origin;

    List<AnimSetSaveState> animSaves;
    
    public AnimSet(Texture2D texture)
    {
      Texture = texture;
      animations = new List<Animation>();
      frameX = frameY = 0;
      currentFrameTime = 0;
      DrawArea = new Rectangle(0, 0, 10, 10);
      current = new Animation("NULL", 0, 0, 0, 0, 0, 0, 0, true, false);

      animSaves = new List<AnimSetSaveState>();
      animSaves.Add(new AnimSetSaveState(current, frameX, frameY, DrawArea, currentFrameTime, origin));
    }

    public Rectangle Update(GameTime gametime)
    {
      // A TimeModifier of 0 freezes playback. Any overshoot past a frame's duration is discarded,
      // and at most one frame advances per call.
      currentFrameTime += (float)gametime.ElapsedGameTime.TotalSeconds * GameManager.TimeModifier;
      if (currentFrameTime > current.FrameRate)
      {
        currentFrameTime = 0;

        if (current.Reverse)
          PlayBackward();
        else
          PlayForward();
      }
      SetDrawArea();
      return DrawArea;
    }

    /// <summary>
    /// Rows run from BaseY to BaseY + NumRows inclusive, so NumRows 1 with BaseY 0 plays rows 0 and
    /// 1. After the last cell, a repeating animation returns to (BaseX, BaseY) and raises
    /// completion. A non-repeating one holds its last column and raises completion again on every
    /// later step.
    /// </summary>
    private void PlayForward()
    {
      frameX++;
      if (frameX > current.BaseX + current.NumFrames && current.NumRows >= 1 && frameY != (current.NumRows + current.BaseY))
      {
        frameX = current.BaseX;
        frameY += 1 ;
      }
      else if (frameX > current.BaseX + current.NumFrames)
      {
        if (current.Repeat)
        {
          frameX = current.BaseX;
          if (current.NumRows == 0)
          {
            RaiseOnAnimComplete();
          }
          else if (current.NumRows >= 1)
          {
            frameY++;
            if (frameY >= current.NumRows + current.BaseY)
            {
              frameY = current.BaseY;
              RaiseOnAnimComplete();
            }
          }
        }
        else
        {
          frameX--;
          RaiseOnAnimComplete();
        }
      }
    }

    /// <summary>
    /// Works like PlayForward in the other direction. Columns run down from BaseX to BaseX -
    /// NumFrames, and rows run down from BaseY to BaseY - NumRows, but only when NumRows exceeds 1.
    /// This path never raises OnAnimComplete.
    /// </summary>
    private void PlayBackward()
    {
      frameX--;
      if ( frameX < current.BaseX - current.NumFrames && current.NumRows > 1 && frameY != (current.BaseY - current.NumRows) )
      {
        frameX = current.BaseX;
        frameY--;
      }
      else if ( frameX < current.BaseX - current.NumFrames )
      {
        if (current.Repeat)
        {
          frameX = current.BaseX;
          if ( current.NumRows > 1 )
          {
            frameY--;
            if (frameY <= current.BaseY - current.NumRows)
            {
              frameY = current.BaseY;
            }
          }
        }
        else
          frameX++;
      }

    }

    public void Draw(SpriteBatch SB, Rectangle DestRect, Color color)
    {
      SB.Draw(Texture, DestRect, DrawArea, color);
    }
    public void Draw(SpriteBatch SB, Rectangle DestRect, Color color, float rotation, Vector2 origin, SpriteEffects sprEffects, float layerDepth)
    {
      SB.Draw(Texture, DestRect, DrawArea, color, rotation, origin, sprEffects, layerDepth);
    }
    public void Draw(SpriteBatch SB, Vector2 position, Color color, SpriteEffects sprEffect, float layerDepth)
    {
      // Converts the position through Camera.GetScreenPosition and pivots on the cell centre that
      // SetAnimation stored.
      SB.Draw(Texture, Camera.GetScreenPosition(position), DrawArea, color, 0.0f, origin, 1.0f, sprEffect, layerDepth);
    }

    private void SetDrawArea()
    {
      // Frame (3, 1) with 32×48 cells gives the source rectangle (96, 48, 32, 48).
      DrawArea.X = frameX * current.DrawWidth;
      DrawArea.Y = frameY * current.DrawHeight;
      DrawArea.Width = current.DrawWidth;
      DrawArea.Height = current.DrawHeight;
    }

    public String GetAnimName()
    {
      return current.Name;
    }
    public int GetCurFrame()
    {
      return frameX;
    }

    public void SetAnimation(string animName)
    {
      // Ignoring the current name lets callers set the animation every frame without restarting
      // it. animName must not be null, since Equals is called on it.
      if (!animName.Equals(current.Name))
      {
        SetAnimation(animName, false);
        SetDrawArea();
      }
    }

    public void SetAnimation(string animName, bool preserveFrames)
    {
      if (current.Name == animName)
        return;
      Console.WriteLine("Setting Anim = " + animName);
      // With duplicate names the last match wins, and an unknown name leaves current unchanged.
      // preserveFrames keeps the old cell even if it lies outside the new animation's range.
      for (int i = 0; i < animations.Count; ++i)
      {
        if (animations[i].Name == animName)
        {
          current = animations[i];
          if (!preserveFrames)
          {
            frameX = current.BaseX;
            frameY = current.BaseY;
          }
          origin.X = current.DrawWidth / 2;
          origin.Y = current.DrawHeight / 2;
        }
      }
      SetDrawArea();
    }

    public void AddAnimation(string animName, int frameRate, int numFrames, int numRows, int baseX, int baseY, int drawWidth, int drawHeight, bool repeat)
    {
      // Only this overload also makes the new animation current.
      this.AddAnimation(animName, frameRate, numFrames, numRows, baseX, baseY, drawWidth, drawHeight, repeat, false);
      SetAnimation(animName);
    }

    public void AddAnimation(string animName, int frameRate, int numFrames, int numRows, int baseX, int baseY, int drawWidth, int drawHeight, bool repeat, bool reverse)
    {
      Animation anim = new Animation(animName, frameRate, numFrames, numRows, baseX, baseY, drawWidth, drawHeight, repeat, reverse);
      animations.Add(anim);
    }

    public void RemoveAnimation(string animName)
    {
      for (int i = 0; i < animations.Count; ++i)
      {
        if (animations[i].Name == animName)
        {
          // Only the first match is removed and current is not changed, so current can still refer
          // to the removed animation.
          animations.Remove(animations[i]);
          return;
        }
      }
    }

    public void ResetAnimation( Texture2D texture )
    {
      Texture = texture;
      animations.Clear();
      frameX = frameY = 0;
      currentFrameTime = 0;
      DrawArea = new Rectangle(0, 0, 10, 10);
      // Origin and the saved snapshots are left as they were.
      current = new Animation("NULL", 0, 0, 0, 0, 0, 0, 0, true, false);
      
    }
    public void Save()
    {
      animSaves.Add(new AnimSetSaveState(current, frameX, frameY, DrawArea, currentFrameTime, origin));
      // With numSaves 5, the list settles at four entries.
      if (animSaves.Count >= GameHelper.numSaves)
        animSaves.RemoveAt(0);
    }
    public void Load()
    {
      // Restores the oldest kept snapshot, not the latest.
      current = animSaves[0].s_current;
      frameX = animSaves[0].s_frameX;
      frameY = animSaves[0].s_frameY;
      DrawArea = animSaves[0].s_DrawArea;
      origin = animSaves[0].s_origin;
      currentFrameTime = animSaves[0].s_currentFrameTime;
    }
    public void ResetSaves()
    {
      animSaves.Clear();
      animSaves.Add(new AnimSetSaveState(current, frameX, frameY, DrawArea, currentFrameTime, origin));
    }
  }
}
