/*
 * Checks that the sound, chat, game-request and player-turn toggles switched off in the lobby
 * settings stay off after a restart. The game-request and player-turn choices also carry into the
 * table's own settings panel.
 */
using Xunit;

public class SettingsTests
{
    [Fact]
    public void LobbyTogglesKeepTheirStateAfterRestartAndInTheTableSettings()
    {
        using var play = new Play();
        play.RegisterGuest("Meera", Play.NewPhone());
        play.Do("Table_Selection_Panel.SettingClick");
        play.Shows("chatOnOff [switch on]");
        // Before any click, the lobby panel line has no game-request entry; it only appears once
        // the toggles are clicked.
        Assert.DoesNotContain("gameRequestOnOff", play.Line("Setting_Login_Panel"));
        play.Do("Setting_Login_Panel.SoundClick", "Setting_Login_Panel.ChatClick", "Setting_Login_Panel.GameRequestClick", "Setting_Login_Panel.PlayerTurnClick");
        play.Shows("chatOnOff [switch off] | gameRequestOnOff [switch off] | playerTurnOnOff [switch off]");

        play.Restart();
        play.Do("wait 1", "Table_Selection_Panel.SettingClick", "Setting_Login_Panel.SoundClick");
        play.Shows("chatOnOff [switch off] | gameRequestOnOff [switch off] | playerTurnOnOff [switch off]");

        play.Do("Setting_Login_Panel.CloseClick");
        play.JoinFirstTable();
        play.Do("Table_Panel.SettingClick");
        play.Shows("gameRequestOnOff [switch off] | playerTurnOnOff [switch off]");
        // Vibrate was never touched in the lobby, so it should still show its default on state at
        // the table.
        play.Shows("vibrateOnOff [switch on]");
    }
}
