/*
 * The options screen sits centered on the board and holds two volume sliders, a pair of mouse-type
 * checkboxes, a clear-data checkbox and two buttons. The constructor places the background and
 * sliders, and Initialize must run after it because the checkboxes and buttons are positioned from
 * menuBox. Update compares each frame's mouse state with the previous one. A press records the
 * control under the cursor, holding drags the recorded slider and sends its value to SoundManager,
 * and a release clicks a checkbox or button only if it is still under the cursor.
 */
using System.Collections.Generic;
using SilverArcade.SilverSprite;
using SilverArcade.SilverSprite.Graphics;
using SilverArcade.SilverSprite.Input;

namespace SilverlightIceBreakers
{
	class OptionsMenu
	{
		
		List<MenuButton> myButtons;
		
		CheckBox TypeA;
		
		CheckBox TypeB;
		
		CheckBox ClearData;
		
		Rectangle menuBox;
		
		Slider bgmSlider;
		
		Slider sfxSlider;
		
		private MouseState prevMouse;
		
		/// <summary>
		/// The control that received the latest press, matched by reference on drag and release. It
		/// is null when the press hit nothing.
		/// </summary>
		private object currentClick;
		
		private Point bgmTrackLoc;
		
		private Point sfxTrackLoc;

		public OptionsMenu()
		{
			this.prevMouse = Mouse.GetState();
			
			int bg_height = ContentLoader.options_bg.Height;
			
			int bg_width = ContentLoader.options_bg.Width;
			
			// Centers the background on the board: if the center X were 400 and the width 300,
			// menu_x would be 400 - 150 = 250.
			int menu_x = (int)(Physics.DEFAULT_BOARD_CENTER.X - bg_width*0.5);
			
			int menu_y = (int)(Physics.DEFAULT_BOARD_CENTER.Y - bg_height*0.5);
			
			this.menuBox = new Rectangle(menu_x, menu_y, bg_width, bg_height);
			
			int track_height = 14;
			
			int track_width = 200;
			
			// Track points are offsets inside the background. The slider rectangle adds menuBox's
			// corner to them to get screen coordinates.
			this.bgmTrackLoc = new Point(167,82);
			
			Rectangle bgmLoc = 
			new Rectangle(this.bgmTrackLoc.X + menuBox.X,this.bgmTrackLoc.Y + menuBox.Y,track_width, track_height);
			
			this.bgmSlider = new Slider(0,1,bgmLoc);
			
			this.sfxTrackLoc = new Point(167,51);
			
			Rectangle sfxLoc = 
			new Rectangle(this.sfxTrackLoc.X + menuBox.X,this.sfxTrackLoc.Y + menuBox.Y,track_width, track_height);
			
			this.sfxSlider = new Slider(0,1,sfxLoc);
		}
		
		public void Initialize()
		{		
			Texture2D boxTex = ContentLoader.options_check;
			
			// Each type checkbox starts checked only if it matches the mouse type UpdateManager
			// currently reports.
			UpdateManager.MouseType type = UpdateManager.Instance().GetMouseType();
			
			this.TypeA = new CheckBox(new Rectangle(200+menuBox.X,137+menuBox.Y,boxTex.Width,boxTex.Height), 
			                          type == UpdateManager.MouseType.A, new CheckBox.CheckFunction(this.TypeAFunction));
			
			this.TypeB = new CheckBox(new Rectangle(268+menuBox.X,137+menuBox.Y,boxTex.Width,boxTex.Height), 
			                          type == UpdateManager.MouseType.B, new CheckBox.CheckFunction(this.TypeBFunction));
			
			// ClearData starts unchecked, and OnEnter unchecks it again each time the menu is
			// entered.
			this.ClearData = new CheckBox(new Rectangle(258+menuBox.X,185+menuBox.Y,boxTex.Width,boxTex.Height), 
			                          false, new CheckBox.CheckFunction(this.ClearDataFunction));
			
			this.myButtons = new List<MenuButton>();
			
			//================= Buttons at bottom ====================
			
			Point toGameLoc = new Point(259, 262);
			Texture2D tex = ContentLoader.menu_backtogame;
			Texture2D texSelected = ContentLoader.menu_backtogame_selected;
			
			Rectangle bounding = new Rectangle(menuBox.X+toGameLoc.X,
			                                   menuBox.Y+toGameLoc.Y,
			                                   tex.Width, tex.Height);
			
			this.myButtons.Add(new MenuButton(bounding, tex, texSelected, new MenuButton.ClickFunction(this.BackToGameAction)));
			
			Point toMenuLoc = new Point(22, 262);
			Texture2D tex2 = ContentLoader.menu_backtomenu;
			Texture2D texSelected2 = ContentLoader.menu_backtomenu_selected;
			
			Rectangle bounding2 = new Rectangle(menuBox.X+toMenuLoc.X,
			                                   menuBox.Y+toMenuLoc.Y,
			                                   tex2.Width, tex2.Height);
			
			this.myButtons.Add(new MenuButton(bounding2, tex2, texSelected2, new MenuButton.ClickFunction(this.BackToMenuAction)));
		}

		/// <summary>
		/// Click has already checked TypeA. This unchecks TypeB so the pair acts like one choice,
		/// then stores the type.
		/// </summary>
		public void TypeAFunction()
		{
			TypeB.SetValue(false);
			UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.A);
		}
		
		public void TypeBFunction()
		{
			TypeA.SetValue(false);
			UpdateManager.Instance().SetMouseType(UpdateManager.MouseType.B);
		}
		
		void ClearDataFunction()
		{
			MenuManager.Instance().ClearAllSavedData();
		}
		
		void BackToGameAction()
		{
			UpdateManager.Instance().UnPause();
		}
		
		void BackToMenuAction()
		{
			MenuManager.Instance().ChangeToPause();
		}
		
		/// <summary>
		/// Every element shifts by the same offset as menuBox. The track offsets stay unchanged
		/// because they are relative to the background.
		/// </summary>
		public void Move(int x, int y)
		{
			this.TypeA.Move(x,y);
			this.TypeB.Move(x,y);
			this.ClearData.Move(x,y);
			
			this.menuBox.X += x;
			this.menuBox.Y += y;
			
			this.bgmSlider.Move(x,y);
			this.sfxSlider.Move(x,y);
			
			foreach(MenuButton mb in this.myButtons)
			{
				mb.Move(x,y);
			}
		}
		
		/// <summary>
		/// Keeps the slider's position and the sound manager's volume in step.
		/// </summary>
		public void SetBGMVolume(float volume)
		{
			this.bgmSlider.SetValue(volume);
			SoundManager.Instance().ChangeBGMVolume(volume);
		}
		
		public void SetSFXVolume(float volume)
		{
			this.sfxSlider.SetValue(volume);
			SoundManager.Instance().ChangeSFXVolume(volume);
		}		
		
		public void OnEnter()
		{
			this.ClearData.SetValue(false);
		}
		
		public void Update(GameTime gameTime)
		{
			MouseState mouse = Mouse.GetState();
			
			if (this.prevMouse != null)
			{
				// Press edge: pressed this frame and released in the previous one. Resetting first
				// means a press on empty space selects nothing.
				if (mouse.LeftButton == ButtonState.Pressed
				    && this.prevMouse.LeftButton == ButtonState.Released)
				{
					this.currentClick = null;
					
					// The first slider or checkbox hit wins. Buttons are tested afterwards, so a
					// button under the cursor overrides it, and the last matching button wins.
					if (this.bgmSlider.Intersects(mouse))
							this.currentClick = this.bgmSlider;
					else if (this.sfxSlider.Intersects(mouse))
							this.currentClick = this.sfxSlider;
					else if (this.TypeA.Intersects(mouse))
							this.currentClick = this.TypeA;
					else if (this.TypeB.Intersects(mouse))
							this.currentClick = this.TypeB;
					else if (this.ClearData.Intersects(mouse))
							this.currentClick = this.ClearData;						
					
					foreach (MenuButton button in this.myButtons)
					{
						if (button.Intersects(mouse))
							this.currentClick = button;
					}
				}
				else if (mouse.LeftButton == ButtonState.Released
				         && this.prevMouse.LeftButton == ButtonState.Pressed)
				{
					// Release edge: the action fires only when the cursor is still over the
					// control it was pressed on. Pressing on one control and releasing on another
					// does nothing, and sliders get no click.
					if (this.TypeA.Intersects(mouse) && this.currentClick == this.TypeA)
						this.TypeA.Click();
					else if (this.TypeB.Intersects(mouse) && this.currentClick == this.TypeB)
						this.TypeB.Click();
					else if (this.ClearData.Intersects(mouse) && this.currentClick == this.ClearData)
						this.ClearData.Click();
					
					foreach (MenuButton button in this.myButtons)
					{
						if (button.Intersects(mouse) && this.currentClick == button)
							button.Click();
					}
					
					// Clearing here ends any slider drag.
					this.currentClick = null;
				}
				else if (mouse.LeftButton == ButtonState.Pressed
				    && this.prevMouse.LeftButton == ButtonState.Pressed)
				{
					// While the button is held, the pressed slider moves by the horizontal mouse
					// delta: from X=300 to X=310 gives Slide(10). The new value is pushed to the
					// sound manager every frame of the drag.
					if (this.bgmSlider == this.currentClick)
					{
						this.bgmSlider.Slide(mouse.X - this.prevMouse.X);
						SoundManager.Instance().ChangeBGMVolume(this.bgmSlider.GetValue());
					}
					if (this.sfxSlider == this.currentClick)
					{
						this.sfxSlider.Slide(mouse.X - this.prevMouse.X);
						SoundManager.Instance().ChangeSFXVolume(this.sfxSlider.GetValue());
					}
				}
			}
			
			// Saved after handling so the next frame can detect press and release edges.
			this.prevMouse = mouse;			
		}
		
		public void Draw(SpriteBatch spriteBatch)
		{
			// The background is drawn first so the buttons, sliders and checks appear on top.
			spriteBatch.Draw(ContentLoader.options_bg, this.menuBox, Color.White);
			foreach (MenuButton button in this.myButtons)
			{
				button.Draw(spriteBatch);
			}
			this.bgmSlider.Draw(spriteBatch);
			this.sfxSlider.Draw(spriteBatch);
			this.TypeA.Draw(spriteBatch);
			this.TypeB.Draw(spriteBatch);
			this.ClearData.Draw(spriteBatch);
		}
	}
}
