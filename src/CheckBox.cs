/*
 * A clickable on-screen box that draws the check texture only while set and runs a supplied
 * callback when clicked. A click always sets it, so only SetValue can clear it.
 */
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
	class CheckBox
	{
		private Rectangle myBox;
		
		private bool isChecked;
		
		public delegate void CheckFunction();
		
		public CheckFunction Check;

		public CheckBox(Rectangle box, bool value, CheckFunction checkFunc)
		{
			this.myBox = box;
			this.isChecked = value;
			this.Check = checkFunc;
		}
		
		public void Click()
		{
			this.SetValue(true);
			this.Check();
		}
		
		public void SetValue(bool value)
		{
			this.isChecked = value;
		}
		
		public bool Intersects(MouseState mouse)
		{
			// The cursor is treated as a 1x1 rectangle at its position for the hit test.
			return this.myBox.Intersects(new Rectangle(mouse.X, mouse.Y, 1, 1));
		}

		public void Move(int x, int y)
		{
			this.myBox.X += x;
			this.myBox.Y += y;
		}
		
		public void Draw(SpriteBatch spriteBatch)
		{
			if (this.isChecked)
			{
				Texture2D tex = ContentLoader.options_check;
				spriteBatch.Draw(tex, this.myBox, Color.White);
			}
		}
	}
}
