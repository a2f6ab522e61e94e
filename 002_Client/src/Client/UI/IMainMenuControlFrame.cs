/*
 * Controls the main menu frame around each screen. It sets the current screen and title, shows a
 * back or home button, switches panels and buff markers on or off, and reports back presses
 * through BackButtonHandler.
 */
using System;

namespace Client.UI
{
    public interface IMainMenuControlFrame
    {
	    void SwitchToScreen(ScreenType screen);
		void SetTitle(string title);
    	
	    void SwitchToBackButton();
		void SwitchToHomeButton();
		
		void SwitchPlayerInfoButton(bool isVisible);
		void SwitchReturnButton(bool isVisible);
		
		void SwitchBackground(bool isVisible);
		void SwitchLeftPanel(bool isVisible);
		void SwitchBottomPanel(bool isVisible);
		void SwitchPromo(bool isVisible);
		void SwitchTextSlot(bool isVisible);
		
		void SwitchPlanetonBuff(bool isAvailable);
		void SwitchEnergonBuff(bool isAvailable);
		void SwitchXPBuff(bool isAvailable);

		void UpdateLeftPanelForScreen(ScreenType type);

		event Action BackButtonHandler;
    }
}
