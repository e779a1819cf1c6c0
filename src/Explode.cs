/*
 * Keeps a list of sparks. CreateFire adds one at a point with a random direction and speed, Move
 * advances each spark one tick, and Draw shows them with additive blending; all three share
 * mFireList, which Initialize empties.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace JewelryMaster
{
    /// <summary>
    /// Sparks: each flies from where it was made, slows down and fades out.
    /// </summary>
    public class Explode
    {
        /// <summary>
        /// The lifetime of a spark in ticks. Draw fades a spark by mLife / LIFE, from full alpha
        /// down to 1/30.
        /// </summary>
        public const int LIFE = 30;

        public struct Fire
        {
            public Vector2 mPos;
            public Vector2 mStep;
            public Color mColor;
            public int mLife;
        }

        public List<Fire> mFireList = new List<Fire>();

        public Explode(Game game)
        {
        }

        public void Initialize()
        {
            mFireList.Clear();
        }

        /// <summary>
        /// A spark flying from _Pos in a random direction, faster for a higher _Level, tinted with
        /// the colour's SParts.ColorList entry. The two draws come from Global.mRand, so replays
        /// repeat them.
        /// </summary>
        public void CreateFire(Vector3 _Pos, float _Level, PartsColor _Color, int _Type)
        {
            float angle = (float)Global.mRand.NextDouble() * MathHelper.TwoPi;
            // The speed falls in [2 * _Level, 4 * _Level): with _Level 2 and a draw of 0.5 it is 2
            // * 1.5 * 2 = 6 pixels a tick.
            float speed = _Level * (1f + (float)Global.mRand.NextDouble()) * 2f;
            Fire fire = new Fire();
            fire.mPos = new Vector2(_Pos.X, _Pos.Y);
            fire.mStep = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed;
            fire.mColor = SParts.ColorList[(int)_Color];
            fire.mLife = LIFE;
            mFireList.Add(fire);
        }

        public void Move()
        {
            // The walk goes backwards so that RemoveAt does not shift a spark that is still to be
            // visited.
            for (int i = mFireList.Count - 1; i >= 0; i--)
            {
                // Fire is a struct, so this is a copy; the write back below is what keeps its new
                // position.
                Fire fire = mFireList[i];
                fire.mPos += fire.mStep;
                // The step shrinks by a tenth each tick, so over its 30 ticks a spark travels
                // about 9.6 times its first step (0.9^30 is about 0.04).
                fire.mStep *= 0.9f;
                fire.mLife--;
                if (fire.mLife <= 0)
                {
                    mFireList.RemoveAt(i);
                }
                else
                {
                    mFireList[i] = fire;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteBlendMode.Additive, SpriteSortMode.Deferred, SaveStateMode.None, Global.mDispMatrix);
            foreach (Fire fire in mFireList)
            {
                Vector2 origin = new Vector2(Global.mExplodeTex.Width / 2, Global.mExplodeTex.Height / 2);
                spriteBatch.Draw(Global.mExplodeTex, fire.mPos, null, new Color(fire.mColor, (float)fire.mLife / LIFE), 0f, origin, 1f, SpriteEffects.None, 0f);
            }
            spriteBatch.End();
        }
    }
}
