namespace WelraTec.Wpf
{
    /// <summary>
    /// FontAwesome 图标：每项的 Char 为字体中的字符，对应 LibCommands 的命令
    /// </summary>
    public enum FontIconDescription
    {
        [Char('\uf067')]
        Add,
        [Char('\uf1f8')]
        Delete,
        [Char('\uf040')]
        Update,
        [Char('\uf002')]
        Search,
        [Char('\uf047')]
        Move
    }
}
