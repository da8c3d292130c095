// The extras and options screen of the main menu (shown and refreshed as the other menu screens)
public class OptionsMenu : HeaderFooterScene {
}
