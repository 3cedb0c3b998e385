using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
    /// <summary>
    /// Draggable handle on a horizontal track mapping the handle centre's position to a value
    /// between minimum and maximum.
    /// </summary>
    class Slider
    {
        private float minimum;
        private float maximum;
        private float currentValue;
        private Rectangle slider;
        private Rectangle sliderTrack;
        private Texture2D myTexture;

        public Slider(float min, float max, Rectangle track)
        {
            minimum = min;
            maximum = max;
            sliderTrack = track;
            myTexture = ContentLoader.options_slider;
            // Handle is vertically centred on the track; X starts at zero and is placed by the
            // slide below.
            slider = new Rectangle(0, track.Y + sliderTrack.Height/2 - myTexture.Height/2, myTexture.Width, myTexture.Height);
            // A large slide is clamped to the track's right end, so a new slider starts at its
            // maximum value.
            Slide(10000);
            CalculateValue();
        }

        public float GetValue()
        {
            return currentValue;
        }

        public void SetValue(float value)
        {
            currentValue = value;
            AdjustToValue(currentValue);
        }

        /// <summary>
        /// Move the slider by x and y amount
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void Move(int x, int y)
        {
            sliderTrack.X += x;
            sliderTrack.Y += y;
            slider.X += x;
            slider.Y += y;
        }

        /// <summary>
        /// Move the slider TO x and y
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void MoveTo(int x, int y)
        {
            sliderTrack.X = x;
            sliderTrack.Y = y;
            slider.Y = y + sliderTrack.Height/2 - myTexture.Height/2;
            AdjustToValue(currentValue);
        }

        /// <summary>
        /// Tests to see if mouse is intersecting the slider handle.
        /// </summary>
        /// <param name="mouse"></param>
        /// <returns></returns>
        public bool Intersects(MouseState mouse)
        {
            return slider.Intersects(new Rectangle(mouse.X, mouse.Y, 1, 1));
        }

        /// <summary>
        /// Calculates the slider value based on the slider's position along the sliderTrack.
        /// </summary>
        public void CalculateValue()
        {
            // Fraction along the track from its left edge. Example: track X 100, width 200, handle
            // centre 150 gives 0.25, so a range of 0 to 10 yields 2.5. A zero-width track divides
            // by zero.
            Vector2 sliderCenter = new Vector2(slider.X + slider.Width * 0.5f, 0);
            float amount =
                (sliderCenter.X - sliderTrack.X) /
                (sliderTrack.Width);

            currentValue = MathHelper.Lerp(minimum, maximum, amount);
            currentValue = MathHelper.Clamp(currentValue, minimum, maximum);
        }

        /// <summary>
        /// Adjusts the slider along the sliderTrack to reflect the slider's value.
        /// </summary>
        /// <param name="value"></param>
        private void AdjustToValue(float value)
        {
            float sliderCenter = sliderTrack.Width * (value - minimum) / (maximum - minimum) + sliderTrack.X;
            slider.X = (int)(sliderCenter - slider.Width * 0.5f);
        }

        /// <summary>
        /// Slides the slider by x amount.
        /// </summary>
        /// <param name="x"></param>
        public void Slide(int x)
        {
            slider.X += x;
            float sliderCenter = slider.X + slider.Width * 0.5f;
            // Clamp the handle centre to the track ends, so the value never leaves the range.
            if (sliderCenter > sliderTrack.X + sliderTrack.Width)
            {
                sliderCenter = sliderTrack.X + sliderTrack.Width;
                slider.X = (int)(sliderCenter - slider.Width * 0.5f);
            }
            else if (sliderCenter < sliderTrack.X)
            {
                sliderCenter = sliderTrack.X;
                slider.X = (int)(sliderCenter - slider.Width * 0.5f);
            }
            CalculateValue();
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(myTexture, slider, Color.White);
        }
    }
}
