/*
 * Draws a Unity immediate-mode overlay for a STEPS_Scene: a corner logo, a menu bar shown or
 * hidden by right click, a draggable playback control panel, and optional project information and
 * help windows. OnGUI runs on every GUI event. It draws the logo, handles the right click, calls
 * DrawMenu, then registers windows whose contents DoMyWindow routes by window ID.
 * DrawMenuHorizontal and DrawMenuVertical share the layout cursor m_vMenuCurrent, which DrawMenu
 * resets to the origin and each call advances, so a submenu opens next to the bar. The open
 * top-level menu stays in m_iMenu across frames, and SetScene must be called before the control
 * panel or the Groups, Cameras or Infos menus read m_Scene.
 */
using System;
using UnityEngine;

namespace STEPS
{
	/// <summary>
	/// A button for the menu drawers; the draw call writes its rect, and DrawMenu reads it
	/// afterwards to line a submenu up under its parent.
	/// </summary>
	public class MenuEntry
	{
		public MenuEntry( string strEntry )
		{
			m_strEntry = strEntry;
		}
		public string m_strEntry;
		public Rect m_rectEntry;
		/// <summary>
		/// Taken from GUI.backgroundColor when the entry is built, so an entry keeps the tint that
		/// was current then unless a color is assigned.
		/// </summary>
		public Color m_cBackgroundColor = GUI.backgroundColor;
		/// <summary>
		/// Both drawers skip a hidden entry but keep its array index, so a returned choice still
		/// maps to the same position in the array.
		/// </summary>
		public bool m_bShow = true;
	}

	public class STEPS_GUI : MonoBehaviour
	{
		/// <summary>
		/// Each window gets a fraction of the screen capped at a maximum and is centered; on
		/// 1920x1080 the information window is min(640,500)=500 by min(360,500)=360 at (710,360),
		/// and help is 500 by min(540,354)=354 at (710,363).
		/// </summary>
		public STEPS_GUI()
		{
			m_bProjectInformation = false;
			m_iProjectInformationWidth = Math.Min( Screen.width/3, 500 );
			m_iProjectInformationHeight = Math.Min( Screen.height/3, 500 );
			m_rectProjectInformation = new Rect(  (Screen.width-m_iProjectInformationWidth)/2, (Screen.height-m_iProjectInformationHeight)/2, m_iProjectInformationWidth, m_iProjectInformationHeight );
			m_scrollPositionProjectInformation = new Vector2(0,0);		

			m_bShowHelp = false;
			m_iHelpWidth = Math.Min( Screen.width/2, 500 );
			m_iHelpHeight = Math.Min( Screen.height/2, 354 );
			m_rectHelp = new Rect(  (Screen.width-m_iHelpWidth)/2, (Screen.height-m_iHelpHeight)/2, m_iHelpWidth, m_iHelpHeight );
			m_scrollPositionHelp = new Vector2(0,0);
		}

		public void SetScene( STEPS_Scene Scene )
		{
			m_Scene = Scene;
		}
		public STEPS_Scene GetScene()
		{
			return m_Scene;
		}


		/// <summary>
		/// Lays visible entries out left to right from the cursor, each sized by the Button style
		/// and separated by m_fMenuSpacing, and returns the clicked index in the full array or -1.
		/// Entries with empty text are skipped and leave no gap. Afterwards the cursor goes back to
		/// its starting x and moves down by the tallest button plus spacing, so the next menu
		/// appears below this row.
		/// </summary>
		int DrawMenuHorizontal( MenuEntry[] mMenus )
		{
			// Saved so it can be restored at the end, because each entry overwrites the shared
			// background color.
			var ctColor = GUI.backgroundColor;

			var vOriginalPos = m_vMenuCurrent;
			var vMenuMax = new Vector2( 0, 0 );
			var iChoice = -1;
			for( var iIndex=0; iIndex<mMenus.Length; iIndex++ )
			{
				if( !mMenus[iIndex].m_bShow || mMenus[iIndex].m_strEntry == "" )
					continue;
				
				GUI.backgroundColor = mMenus[iIndex].m_cBackgroundColor;
				var gsMenu = GUI.skin.GetStyle( "Button" );
				var guicMenu = new GUIContent( mMenus[iIndex].m_strEntry );
				var vMenu = gsMenu.CalcSize( guicMenu );
				vMenuMax.x = Mathf.Max( vMenuMax.x, vMenu.x );
				vMenuMax.y = Mathf.Max( vMenuMax.y, vMenu.y );
				// The stored rect lets DrawMenu place the submenu under this entry.
				mMenus[iIndex].m_rectEntry.Set( m_vMenuCurrent.x, m_vMenuCurrent.y, vMenu.x, vMenu.y );
				if( GUI.Button( mMenus[iIndex].m_rectEntry, guicMenu, gsMenu ) )
				{
					iChoice = iIndex;
				}
				m_vMenuCurrent.Set( m_vMenuCurrent.x+vMenu.x+m_fMenuSpacing, m_vMenuCurrent.y );
			}
			m_vMenuCurrent.Set( vOriginalPos.x, vOriginalPos.y + vMenuMax.y + m_fMenuSpacing );

			GUI.backgroundColor = ctColor;

			return iChoice;
		}

		/// <summary>
		/// Stacks entries downward from the cursor and returns the clicked index or -1. Afterwards
		/// the cursor sits at the original y, right of the widest button plus spacing. Unlike the
		/// horizontal drawer, this one does not skip entries with empty text.
		/// </summary>
		int DrawMenuVertical( MenuEntry[] mMenus )
		{
			var ctColor = GUI.backgroundColor;

			var vOriginalPos = m_vMenuCurrent;
			var vMenuMax = new Vector2( 0, 0 );
			var iChoice = -1;
			for( var iIndex=0; iIndex<mMenus.Length; iIndex++ )
			{
				if( !mMenus[iIndex].m_bShow )
					continue;
				
				GUI.backgroundColor = mMenus[iIndex].m_cBackgroundColor;
				var gsMenu = GUI.skin.GetStyle( "Button" );
				var guicMenu = new GUIContent( mMenus[iIndex].m_strEntry );
				var vMenu = gsMenu.CalcSize( guicMenu );
				vMenuMax.x = Mathf.Max( vMenuMax.x, vMenu.x );
				vMenuMax.y = Mathf.Max( vMenuMax.y, vMenu.y );
				mMenus[iIndex].m_rectEntry.Set( m_vMenuCurrent.x, m_vMenuCurrent.y, vMenu.x, vMenu.y );
				if( GUI.Button( mMenus[iIndex].m_rectEntry, guicMenu, gsMenu ) )
				{
					iChoice = iIndex;
				}
				m_vMenuCurrent.Set( m_vMenuCurrent.x, m_vMenuCurrent.y + vMenu.y + m_fMenuSpacing );
			}
			m_vMenuCurrent.Set( vOriginalPos.x + vMenuMax.x + m_fMenuSpacing, vOriginalPos.y );

			GUI.backgroundColor = ctColor;

			return iChoice;
		}

		/// <summary>
		/// Selecting the value a level already holds closes it: that level and every deeper level
		/// are reset to -1. For example, with {2,-1,-1}, ToggleMenu(0,2) gives {-1,-1,-1}, while
		/// ToggleMenu(0,3) gives {3,-1,-1}.
		/// </summary>
		void ToggleMenu( int iMenu, int iValue )
		{
			if( m_iMenu[iMenu] == iValue )
			{
				for( var iIndex=iMenu; iIndex<m_iMenu.Length; iIndex++ )
				{
	 				m_iMenu[iIndex] = -1;
				}
			}
			else
			{
 				m_iMenu[iMenu] = iValue;
			}
		}

		/// <summary>
		/// Loads the "Logo" texture from Resources on each call. It is drawn 110 wide with its
		/// height scaled by aspect ratio, 18 px from the top and right edges; a 220x100 texture
		/// becomes 110x50 at x = Screen.width-128.
		/// </summary>
		void DrawLogo()
		{
			var logoWidth = 110f;
			var border = 18f;
			var tLogo = (Texture2D)Resources.Load("Logo",typeof(Texture2D));
			if (tLogo != null)
			{
				var rectLogo = new Rect (0, 0, logoWidth, logoWidth * tLogo.height / tLogo.width);
				rectLogo.size = new Vector2 (logoWidth, logoWidth * tLogo.height / tLogo.width);
				rectLogo.position = new Vector2 (Screen.width - border - rectLogo.size.x, border);
				GUI.DrawTexture (rectLogo, tLogo,ScaleMode.ScaleToFit);
			}

		}

		void DrawMenu()
		{
			// Records whether this event hit a menu item, so a left click anywhere else can close
			// the open submenu at the end.
			var bAnything = false;

			m_vMenuCurrent.Set( 0, 0);
			// Scene switching is offered only when the build holds more than one level.
			m_mMenu0[0].m_bShow = ( Application.levelCount > 1 );
			var iChoice0 = DrawMenuHorizontal( m_mMenu0 );
			if( iChoice0 != -1 )
			{
				bAnything = true;
				// Index 5 is the blank spacer, 6 toggles help, 7 quits, and any other index
				// becomes the open submenu. Picking the already open entry sets it again rather
				// than closing it.
				if( iChoice0 != 5 ) // Jump empty field
				{
					if( iChoice0 == 6 ) // Help
					{
						m_bShowHelp = !m_bShowHelp;
					}
					else
						if( iChoice0 == 7 ) // Exit
						{
							Application.Quit();
						}
					else
						m_iMenu[0] = iChoice0;
				}
			}

			if( m_iMenu[0] != -1 )
			{
				// The horizontal draw has already moved the cursor below the bar; this indents the
				// submenu 10 px from the left edge of the selected entry.
				m_vMenuCurrent.x = m_mMenu0[m_iMenu[0]].m_rectEntry.xMin + 10;
			}
			if( m_iMenu[0] == 0 ) // Scene
			{
				// One button per build level, labelled from 1; choosing one loads that level by
				// its zero-based index.
				var mMenu1 = new MenuEntry[Application.levelCount];
				for( var iIndex=0; iIndex<Application.levelCount; iIndex++)
				{
					mMenu1[iIndex] = new MenuEntry( "Scene "+(iIndex+1).ToString() );
				}
				var iChoice1 = DrawMenuHorizontal( mMenu1 );
				if( iChoice1 != -1 )
				{
	 				Application.LoadLevel( iChoice1 );
				}

			}
      		else
			if( m_iMenu[0] == 1 ) // Navigation
			{
				var mMenu1 = new MenuEntry[]
				{
					new MenuEntry( "Free" ),
					new MenuEntry( "Orbit" ),
					new MenuEntry( "Walking" ),
				};

				// Requires the main camera to carry a CameraMove component; the entry for the
				// active mode is tinted green.
				var cCamera = Camera.main;
				var cMove = cCamera.GetComponent<CameraMove>();
				var eMode = cMove.GetMode();
				switch( eMode )
				{
					case CameraMove.eCameraModes.CM_FREE:
						mMenu1[0].m_cBackgroundColor = Color.green;
					break;
					case CameraMove.eCameraModes.CM_ORBIT:
						mMenu1[1].m_cBackgroundColor = Color.green;
					break;
					case CameraMove.eCameraModes.CM_WALKING:
						mMenu1[2].m_cBackgroundColor = Color.green;
					break;
				}
				var iChoice1 = DrawMenuVertical( mMenu1 );
				switch( iChoice1 )
				{
					case 0:
						cMove.SetMode( CameraMove.eCameraModes.CM_FREE );
					break;
					case 1:
						cMove.SetMode( CameraMove.eCameraModes.CM_ORBIT );
					break;
					case 2:
						cMove.SetMode( CameraMove.eCameraModes.CM_WALKING );
					break;
				}
			}
      		else
			if( m_iMenu[0] == 2 ) // Groups
			{
				// Visible groups are shown green and hidden ones red; clicking flips the group
				// object's active state.
				if( ( m_Scene.m_Groups.Count > 0 ) )
				{
					var mMenu1 = new MenuEntry[m_Scene.m_Groups.Count];
					for( var iIndex=0; iIndex<m_Scene.m_Groups.Count; iIndex++ )
					{
						var cGroup = m_Scene.m_Groups[iIndex];
						mMenu1[iIndex] = new MenuEntry( cGroup.GetName() );
						var goGroup = cGroup.m_Object;
						if( goGroup.activeSelf ) // group is visible
						{
							mMenu1[iIndex].m_cBackgroundColor = Color.green; // green
						}
						else // group is invisible
						{
							mMenu1[iIndex].m_cBackgroundColor = Color.red; // red
						}
					}
					var iChoice1 = DrawMenuVertical( mMenu1 );
					if( iChoice1 != -1 )
					{
						bAnything = true;
						var cGroup = m_Scene.m_Groups[iChoice1];
						var goGroup = cGroup.m_Object;
						goGroup.SetActive(!goGroup.activeSelf); // toggle visibility of group
					}
				}
			}
      		else
			if( m_iMenu[0] == 3 ) // Cameras
			{
				if( ( m_Scene.m_Cameras.Count > 0 ) )
				{
					var mMenu1 = new MenuEntry[m_Scene.m_Cameras.Count];
					for( var iIndex=0; iIndex<m_Scene.m_Cameras.Count; iIndex++ )
					{
						var cCamera = m_Scene.m_Cameras[iIndex];
						mMenu1[iIndex] = new MenuEntry( cCamera.GetName() );
						mMenu1[iIndex].m_cBackgroundColor = Color.yellow;
					}
					var iChoice1 = DrawMenuVertical( mMenu1 );
					if( iChoice1 != -1 )
					{
						bAnything = true;
						var cCamera = m_Scene.m_Cameras[iChoice1];
						var cMainCamera = Camera.main;
						// The main camera takes over the chosen predefined camera's settings
						// through CopyFrom.
						cMainCamera.CopyFrom( cCamera.m_Camera );
					}
				}
			}
      		else
			if( m_iMenu[0] == 4 ) // Infos
			{
				var mMenu1 = new MenuEntry[]
				{
					new MenuEntry( "Project Information" ),
				};

				{
					for( var iIndex=0; iIndex<mMenu1.Length; iIndex++ )
						mMenu1[iIndex].m_cBackgroundColor = Color.yellow;
				}
				var iChoice1 = DrawMenuVertical( mMenu1 );
				switch( iChoice1 )
				{
				case 0:
					bAnything = true;
					// Toggles the project information window, which OnGUI draws while the flag is
					// set.
					m_bProjectInformation = !m_bProjectInformation;
					break;
				case 1:
					bAnything = true;
					break;
				case 2:
					bAnything = true;
					break;
				}
			}

			// A left click in this event that hit no menu item closes the open submenu by toggling
			// level 0 with its current value.
			if( ( Event.current.type == EventType.mouseDown ) && ( Input.GetMouseButtonDown(0) ) && ( !bAnything ) && ( m_iMenu[0] != -1 ) )
			{
				ToggleMenu( 0, m_iMenu[0] );
			}

		}

	#region OnGUI
		void OnGUI()
		{

			DrawLogo();

			// Hiding the menu also closes any open submenu, so the submenu does not reappear when
			// the menu is shown again.
			if( ( Event.current.type == EventType.mouseDown ) && ( Input.GetMouseButtonDown(1) ) )
			{
				m_bShowMenu = !m_bShowMenu;
 				if( ( ! m_bShowMenu ) && ( m_iMenu[0] != -1 ) )
				{
  					ToggleMenu( 0, m_iMenu[0] );
				}
			}
			
			if( m_bShowMenu )
				DrawMenu();

			//Register the window. Notice the 3rd parameter
			m_rectControlPanel = GUI.Window(0, m_rectControlPanel, DoMyWindow, "Control Panel");

			if( m_bProjectInformation )
				m_rectProjectInformation = GUILayout.Window(1, m_rectProjectInformation, DoMyWindow, "Project Information" );
			if( m_bShowHelp )
				m_rectHelp = GUILayout.Window(2, m_rectHelp, DoMyWindow, "Help" );
		
		}

		/// <summary>
		/// Shared callback for all three windows; the IDs match those passed to GUI.Window and
		/// GUILayout.Window in OnGUI.
		/// </summary>
		void DoMyWindow(int windowID)
		{
			if( windowID == 0 )
			{
				DoControlPanel();
			}
			else
				if( windowID == 1 )
					DoProjectInformation();
			else
				if( windowID == 2 )
					DoHelp();
		}

		void DoControlPanel()
		{
			// Elapsed seconds are the frame index times the time step, truncated; frame 250 with
			// step 0.5 gives 125 s, shown as "02 : 05".
			var iSeconds = (int)( m_Scene.GetCurrentTimeFrame() * m_Scene.GetTimeStep() );
			var strMinutes = ( iSeconds / 60 ).ToString( "00" );
			var strSeconds = ( iSeconds % 60 ).ToString( "00" );
			GUILayout.Label( "Current Time Frame: " + strMinutes + " : " + strSeconds );
			GUILayout.BeginHorizontal("");
			var ctOldColor = GUI.backgroundColor;
			// Play is tinted yellow while the scene is not stopped.
			if( !m_Scene.GetStopped() )
			{
				GUI.backgroundColor = Color.yellow;
			}
			else
			{
				GUI.backgroundColor = ctOldColor;
			}
			if(GUILayout.Button("Play", GUILayout.MaxWidth( 70 )))
			{
				m_Scene.SetStopped( false );
				m_Scene.SetPaused( false );
			}

			// Pause is tinted yellow while paused, and each click flips the paused state.
			if( m_Scene.GetPaused() )
			{
				GUI.backgroundColor = Color.yellow;
			}
			else
			{
				GUI.backgroundColor = ctOldColor;
			}
			if(GUILayout.Button("Pause", GUILayout.MaxWidth( 70 )) )
			{
				m_Scene.SetPaused( !m_Scene.GetPaused() );
			}
			GUI.backgroundColor = ctOldColor;
			if(GUILayout.Button("Stop", GUILayout.MaxWidth( 70 )))
			{
				// Stopping also clears pause, so a paused scene does not stay paused when playback
				// stops.
				m_Scene.SetStopped( true );
				m_Scene.SetPaused( false );
			}
			
			GUI.backgroundColor = ctOldColor;
			// Each toggle returns its new state on every GUI event, and the value is written
			// straight back to the scene.
			m_Scene.SetLoop( GUILayout.Toggle( m_Scene.GetLoop(), "Loop" ) );
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();

			m_Scene.SetAnimatedChars( GUILayout.Toggle( m_Scene.GetAnimatedChars(), "Animated Characters" ) );
			m_Scene.SetTransparentVehicles( GUILayout.Toggle( m_Scene.GetTransparentVehicles(), "Transparent Vehicles" ) );
			m_Scene.SetTransparentLifts( GUILayout.Toggle( m_Scene.GetTransparentLifts(), "Transparent Lifts" ) );
			GUILayout.EndHorizontal();
			GUILayout.BeginVertical("");
			GUI.color = Color.white;
			// The slider spans the start to end frame, and its position is written back as the
			// current frame on every GUI event.
			m_Scene.SetCurrentTimeFrame( GUILayout.HorizontalSlider((float)m_Scene.GetCurrentTimeFrame(), m_Scene.GetStartFrame(), m_Scene.GetEndFrame()) );
			GUILayout.EndVertical();

			// Called last so the buttons and slider above receive the mouse first; the rest of the
			// window serves as the drag area.
			GUI.DragWindow();		
		}

		void DoProjectInformation()
		{
			const int iBoxHeight = 20;
			const int iBoxYMin = 5;

			// The scroll area's height allows for the title bar and the Close button; with a 360
			// px window that is 360-30-20-5 = 305.
			var iMaxHeight = m_rectProjectInformation.height - 30f - iBoxHeight - iBoxYMin;

			GUILayout.BeginVertical();

			m_scrollPositionProjectInformation = GUILayout.BeginScrollView( m_scrollPositionProjectInformation, GUILayout.MaxHeight( iMaxHeight ) );
			GUIStyle gsText = GUI.skin.textArea;
			gsText.richText = true;
			gsText.wordWrap = true;
			// The project text is wrapped in a rich-text color tag so it renders white.
			var strText = "<color=white>";
			strText += m_Scene.m_strProjectInformation;
			strText += "</color>";
			GUILayout.TextArea( strText, gsText );
			GUILayout.EndScrollView();

			if( GUILayout.Button( "Close" ) )
			{
				m_bProjectInformation = !m_bProjectInformation;
			}

			GUILayout.EndVertical();

			GUI.DragWindow();
		}

		/// <summary>
		/// Builds rich-text help whose navigation section depends on the current CameraMove mode,
		/// then shows it in a scroll area sized like the information window.
		/// </summary>
		void DoHelp()
		{
			const int iBoxHeight = 20;
			const int iBoxYMin = 5;

			var iMaxHeight = m_rectHelp.height - 30f - iBoxHeight - iBoxYMin;

			var strText = "<color=white>";
			strText += "<b>Navigation ";
			var cMove = Camera.main.GetComponent<CameraMove>();
			var eMode = cMove.GetMode();
			switch( eMode )
			{
			case CameraMove.eCameraModes.CM_FREE:
				strText += "(Free Mode)</b>\n";
				strText += "Use the arrow keys to go forward/backwards/left/right.\n";
				strText += "Move the mouse while keeping the left button pressed to look around.\n";
				strText += "Use the mouse wheel to zoom in/out.\n";
				break;
			case CameraMove.eCameraModes.CM_ORBIT:
				strText += "(Orbit Mode)</b>\n";
				strText += "Move the mouse while keeping the left button pressed to rotate the model.\n";
				strText += "Use the mouse wheel to zoom in/out.\n";
				break;
			case CameraMove.eCameraModes.CM_WALKING:
				strText += "(Walking Mode)</b>\n";
				break;
			}
			strText += "\n";
			strText += "<b>Menu on/off</b>\n";
			strText += "To show/hide the menu, use your right mouse button.\n\n";
			strText += "<b>Turning Groups on/off</b>\n";
			strText += "To turn off individual groups, go the the Groups menu and select the desired Group.\n\n";
			strText += "<b>Select pre-defined Cameras</b>\n";
			strText += "To select a pre-defined camera, go to the Cameras menu and select the desired Camera.\n\n";
			strText += "<b>People motion</b>\n";
			strText += "The Control Panel at the bottom of the screen allows you to play/stop/seek people motion.";
			strText += "</color>";

			GUILayout.BeginVertical();

			m_scrollPositionHelp = GUILayout.BeginScrollView( m_scrollPositionHelp, GUILayout.MaxHeight( iMaxHeight ) );
			GUIStyle gsText = GUI.skin.textArea;
			gsText.richText = true;
			gsText.wordWrap = true;
			GUILayout.TextArea( strText, gsText );
			GUILayout.EndScrollView();

			if( GUILayout.Button( "Close" ) )
			{
				m_bShowHelp = !m_bShowHelp;
			}

			GUILayout.EndVertical();

			GUI.DragWindow();
		}
		#endregion
		
		/// <summary>
		/// Assigned through SetScene; the menu and the control panel both read it.
		/// </summary>
		STEPS_Scene m_Scene;
		bool m_bShowMenu = false;
		Vector2 m_vMenuCurrent = new Vector2(0,0);
		float m_fMenuSpacing = 5;

		/// <summary>
		/// The selected entry for each menu level, with -1 meaning none. Only level 0 is read here,
		/// but ToggleMenu clears deeper levels too.
		/// </summary>
		int[] m_iMenu = new int[]{ -1, -1, -1 };
		/// <summary>
		/// DrawMenu refers to these entries by index (0 to 7), so reordering them means changing
		/// those numbers as well.
		/// </summary>
		MenuEntry[] m_mMenu0 = new MenuEntry[]{
			new MenuEntry( "Scene" ), // 0
			new MenuEntry( "Navigation" ), // 1
			new MenuEntry( "Groups" ), // 2
			new MenuEntry( "Cameras" ), // 3
			new MenuEntry( "Infos" ), // 4
			new MenuEntry( "" ), // 5
			new MenuEntry( "Help" ), // 6
			new MenuEntry( "Exit" ), // 7
		};
		/// <summary>
		/// Placed 10 px above the bottom of the screen, half the screen wide and centered; on
		/// 1920x1080 it sits at (480,940) and is 960x130.
		/// </summary>
		Rect m_rectControlPanel = new Rect((Screen.width / 4), (Screen.height - 140), (Screen.width / 4 * 2), 130);

		//Project Information
		bool m_bProjectInformation = false;
		int m_iProjectInformationWidth;
		int m_iProjectInformationHeight;
		public Rect m_rectProjectInformation;
		Vector2 m_scrollPositionProjectInformation;

		// Help
		bool m_bShowHelp = false;
		int m_iHelpWidth;
		int m_iHelpHeight;
		public Rect m_rectHelp;
		Vector2 m_scrollPositionHelp;
	}
}
