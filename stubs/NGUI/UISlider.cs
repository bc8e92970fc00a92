// Stand-in for NGUI's UISlider: a progress bar the player can drag. With no pointer the value is
// set by the game (or a host command) and behaves as UIProgressBar's.
public class UISlider : UIProgressBar
{
}
