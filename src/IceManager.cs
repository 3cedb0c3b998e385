/*
 * Runs the ice-breaking animation for a level cover, in which a fixed set of shards fly outward
 * from the cover's center while spinning until each reports it is done. StartAnimation fires a
 * particle shatter and a sound at the center and then creates 33 shards at fixed offsets from the
 * given corner. AddIce can also take shards built elsewhere. Update advances every shard and then
 * drops the finished ones, and Draw paints what remains, so both must be called each frame for
 * shards to move and disappear. Shards from repeated StartAnimation calls pile up in the same
 * list.
 */
using System;
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    class IceManager
    {
        /// <summary>
        /// Live shards; each one is updated and drawn until its ToBeKilled returns true.
        /// </summary>
        List<Ice> iceShards;
        /// <summary>
        /// One generator is shared by all shards, so each shard draws its own spin and twinkle
        /// values from the same sequence.
        /// </summary>
        Random random;

        public IceManager()
        {
            iceShards = new List<Ice>();
            random = new Random();
        }

        /// <summary>
        /// Each shard moves outward from center at a fixed speed of 500 and also gets a random
        /// spin from 0 to 700 degrees a second plus a random 0 to 1 twinkle offset to pass to Ice.
        /// </summary>
        private void AddIce(Texture2D tex, Vector2 location,Vector2 center)
        {
            float ICE_SPEED = 500; // Handwaved numbers
            float ICE_MAX_ROTATE_SPEED = 700;

            float rotateSpeed = (float)(random.NextDouble() * ICE_MAX_ROTATE_SPEED);
            // The direction runs from the center through the shard's start point, so the shards
            // spread out radially. Example: a center at corner plus (120, 100) and a shard at
            // corner plus (55, 45) give an offset of (-65, -55), a length of about 85.1 and a
            // velocity of about (-382, -323).
            Vector2 ice_velocity = Vector2.Normalize(location - center) * ICE_SPEED;
            iceShards.Add(new Ice(location, tex, ice_velocity, rotateSpeed, (float)random.NextDouble()));
        }

        /// <summary>
        /// borderTopLeft is the top-left corner of the level cover, and every shard position below
        /// is an offset from it.
        /// </summary>
        public void StartAnimation(Vector2 borderTopLeft)
        {
            Vector2 center = borderTopLeft;
            // Integer halving of the cover size, so an odd width such as 241 gives 120.
            center.X += ContentLoader.menu_level_cover_unlocked.Width / 2;
            center.Y += ContentLoader.menu_level_cover_unlocked.Height / 2;
            // The particles and the sound fire once per call, before any shard is created.
            ParticleManager.Instance().Shatter(center);
            SoundManager.Instance().PlayLevelUnlockShatter();
            // Each shard texture gets its own fixed start point inside the cover, so the pieces
            // begin spread across it.
            AddIce(ContentLoader.ice_1, new Vector2(borderTopLeft.X + 55, borderTopLeft.Y + 45),center);
            AddIce(ContentLoader.ice_2, new Vector2(borderTopLeft.X + 81, borderTopLeft.Y + 41),center);
            AddIce(ContentLoader.ice_3, new Vector2(borderTopLeft.X + 83, borderTopLeft.Y + 37),center);
            AddIce(ContentLoader.ice_4, new Vector2(borderTopLeft.X + 112, borderTopLeft.Y + 36),center);
            AddIce(ContentLoader.ice_5, new Vector2(borderTopLeft.X + 137, borderTopLeft.Y + 37),center);
            AddIce(ContentLoader.ice_6, new Vector2(borderTopLeft.X + 165, borderTopLeft.Y + 38),center);
            AddIce(ContentLoader.ice_7, new Vector2(borderTopLeft.X + 172, borderTopLeft.Y + 50),center);
            AddIce(ContentLoader.ice_8, new Vector2(borderTopLeft.X + 41, borderTopLeft.Y + 68),center);
            AddIce(ContentLoader.ice_9, new Vector2(borderTopLeft.X + 66, borderTopLeft.Y + 82),center);
            AddIce(ContentLoader.ice_10, new Vector2(borderTopLeft.X + 92, borderTopLeft.Y + 72),center);
            AddIce(ContentLoader.ice_11, new Vector2(borderTopLeft.X + 106, borderTopLeft.Y + 56),center);
            AddIce(ContentLoader.ice_12, new Vector2(borderTopLeft.X + 168, borderTopLeft.Y + 68),center);
            AddIce(ContentLoader.ice_13, new Vector2(borderTopLeft.X + 197, borderTopLeft.Y + 88),center);
            AddIce(ContentLoader.ice_14, new Vector2(borderTopLeft.X + 39, borderTopLeft.Y + 78), center);
            AddIce(ContentLoader.ice_15, new Vector2(borderTopLeft.X + 67, borderTopLeft.Y + 90), center);
            AddIce(ContentLoader.ice_16, new Vector2(borderTopLeft.X + 106, borderTopLeft.Y + 83), center);
            AddIce(ContentLoader.ice_17, new Vector2(borderTopLeft.X + 106, borderTopLeft.Y + 109), center);
            AddIce(ContentLoader.ice_18, new Vector2(borderTopLeft.X + 33, borderTopLeft.Y + 108), center);
            AddIce(ContentLoader.ice_19, new Vector2(borderTopLeft.X + 66, borderTopLeft.Y + 100), center);
            AddIce(ContentLoader.ice_20, new Vector2(borderTopLeft.X + 73, borderTopLeft.Y + 113), center);
            AddIce(ContentLoader.ice_21, new Vector2(borderTopLeft.X + 108, borderTopLeft.Y + 115), center);
            AddIce(ContentLoader.ice_22, new Vector2(borderTopLeft.X + 132, borderTopLeft.Y + 122), center);
            AddIce(ContentLoader.ice_23, new Vector2(borderTopLeft.X + 131, borderTopLeft.Y + 103), center);
            AddIce(ContentLoader.ice_24, new Vector2(borderTopLeft.X + 180, borderTopLeft.Y + 109), center);
            AddIce(ContentLoader.ice_25, new Vector2(borderTopLeft.X + 39, borderTopLeft.Y + 131), center);
            AddIce(ContentLoader.ice_26, new Vector2(borderTopLeft.X + 77, borderTopLeft.Y + 135), center);
            AddIce(ContentLoader.ice_27, new Vector2(borderTopLeft.X + 103, borderTopLeft.Y + 143), center);
            AddIce(ContentLoader.ice_28, new Vector2(borderTopLeft.X + 124, borderTopLeft.Y + 141), center);
            AddIce(ContentLoader.ice_29, new Vector2(borderTopLeft.X + 174, borderTopLeft.Y + 139), center);
            AddIce(ContentLoader.ice_30, new Vector2(borderTopLeft.X + 41, borderTopLeft.Y + 160), center);
            AddIce(ContentLoader.ice_31, new Vector2(borderTopLeft.X + 78, borderTopLeft.Y + 174), center);
            AddIce(ContentLoader.ice_32, new Vector2(borderTopLeft.X + 118, borderTopLeft.Y + 172), center);
            AddIce(ContentLoader.ice_33, new Vector2(borderTopLeft.X + 170, borderTopLeft.Y + 161), center);
        }

        /// <summary>
        /// Lets other code hand in a finished shard, which then gets the same updating, removal and
        /// drawing as the ones made here.
        /// </summary>
        public void AddIce(Ice ice)
        {
            iceShards.Add(ice);
        }

        public void Update(GameTime gameTime)
        {
            // All shards move first. A separate index loop then removes the finished ones, since
            // removing from the list inside the foreach would throw.
            foreach (Ice ice in iceShards)
            {
                ice.Update(gameTime);
            }
            for (int i = 0; i < iceShards.Count; i++)
            {
                if (iceShards[i].ToBeKilled())
                {
                    iceShards.RemoveAt(i);
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Shards are drawn in list order, so later ones appear over earlier ones.
            foreach (Ice ice in iceShards)
            {
                ice.Draw(spriteBatch);
            }
        }

    }
}
