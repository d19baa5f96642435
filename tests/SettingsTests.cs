using Xunit;

public class SettingsTests
{
    [Fact]
    public void LobbyTogglesKeepTheirStateAfterRestartAndInTheTableSettings()
    {
        using var play = new Play();
        play.RegisterGuest("Meera", Play.NewPhone());
        play.Do("Table_Selection_Panel.SettingClick");
        Assert.Contains("chatOnOff [switch on]", play.Line("Setting_Login_Panel"));
        Assert.DoesNotContain("gameRequestOnOff", play.Line("Setting_Login_Panel"));
        play.Do("Setting_Login_Panel.SoundClick", "Setting_Login_Panel.ChatClick", "Setting_Login_Panel.GameRequestClick", "Setting_Login_Panel.PlayerTurnClick");
        Assert.Contains("chatOnOff [switch off] | gameRequestOnOff [switch off] | playerTurnOnOff [switch off]", play.Line("Setting_Login_Panel"));

        play.Restart();
        play.Do("wait 1", "Table_Selection_Panel.SettingClick", "Setting_Login_Panel.SoundClick");
        Assert.Contains("chatOnOff [switch off] | gameRequestOnOff [switch off] | playerTurnOnOff [switch off]", play.Line("Setting_Login_Panel"));

        play.Do("Setting_Login_Panel.CloseClick");
        play.JoinFirstTable();
        play.Do("Table_Panel.SettingClick");
        Assert.Contains("gameRequestOnOff [switch off] | playerTurnOnOff [switch off]", play.Line("setting_Panel"));
        Assert.Contains("vibrateOnOff [switch on]", play.Line("setting_Panel"));
    }
}
