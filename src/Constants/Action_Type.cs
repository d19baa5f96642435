namespace Constants
{
    /// <summary>
    /// The action_type sent to table_action.php.
    /// </summary>
    public enum Action_Type
    {
        boot,
        blind,
        chal,
        show,
        sideshow,
        win,
        draw
    }
}
