using System;
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Owns every live Fire particle: the effects add them, Update moves them and drops the dead.
    /// </summary>
    class ParticleManager
    {
        private static ParticleManager myInstance;

        private List<Fire> myParticles;
        private Random random;
        private Texture2D mySpark;
        private Texture2D myTwinkle;

        private const int BURST_SIZE = 16;
        private const int SHATTER_SIZE = 40;

        private ParticleManager()
        {
            myParticles = new List<Fire>();
            random = new Random();
        }

        public static ParticleManager Instance()
        {
            if (myInstance == null)
                myInstance = new ParticleManager();
            return myInstance;
        }

        public void Initialize(GraphicsDeviceManager graphics, ContentManager content)
        {
            mySpark = content.Load<Texture2D>("particle_spark");
            myTwinkle = content.Load<Texture2D>("particle_twinkle");
        }

        private Vector2 RandomDirection()
        {
            double angle = random.NextDouble() * MathHelper.TwoPi;
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        private void Burst(Vector2 position, float speed, float life, Color color)
        {
            for (int i = 0; i < BURST_SIZE; i++)
            {
                Vector2 velocity = RandomDirection() * speed * (float)(0.3 + 0.7 * random.NextDouble());
                myParticles.Add(new Fire(position, mySpark, Fire.Type.Explode, color, velocity, life));
            }
        }

        /// <summary>
        /// A shattered peg: a fast burst that fades out.
        /// </summary>
        public void Explode(Vector2 position)
        {
            Burst(position, Physics.PARTICLE_EXPLODE_SPEED, 0.5f, new Color(170, 225, 255));
        }

        /// <summary>
        /// A hit peg cleared after the ball: the same burst, slow.
        /// </summary>
        public void Die(Vector2 position)
        {
            Burst(position, Physics.PARTICLE_DIE_SPEED, 1.0f, new Color(220, 245, 255));
        }

        /// <summary>
        /// A column rising from the bottom edge where the ball fell out.
        /// </summary>
        public void EndBall(float x)
        {
            myParticles.Add(new Fire(new Vector2(x, Physics.GAME_HEIGHT), mySpark, Fire.Type.BallEnd, new Color(120, 200, 255), Vector2.Zero, 1.1f));
        }

        public void Twinkle(Vector2 position, float life)
        {
            myParticles.Add(new Fire(position, myTwinkle, Fire.Type.Twinkle, Color.White, Vector2.Zero, life));
        }

        /// <summary>
        /// Ice dust scattered over a level cover, each grain flickering in its own phase.
        /// </summary>
        public void Shatter(Vector2 center)
        {
            for (int i = 0; i < SHATTER_SIZE; i++)
            {
                Vector2 position = center + RandomDirection() * (float)(random.NextDouble() * 100);
                Vector2 velocity = RandomDirection() * (float)(random.NextDouble() * 40);
                myParticles.Add(new Fire(position, mySpark, Fire.Type.IceShatter, new Color(200, 240, 255), velocity, 2.0f, (float)random.NextDouble()));
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (Fire particle in myParticles)
                particle.Update(gameTime);
            myParticles.RemoveAll(particle => particle.IsToBeDeleted());
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Fire particle in myParticles)
                particle.Draw(spriteBatch);
        }
    }
}
