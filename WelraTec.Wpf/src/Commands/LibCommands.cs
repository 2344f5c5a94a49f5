/*
 * Defines five shared routed commands for add, delete, update, search and move, each created once
 * in the static constructor and owned by LibCommands. These commands carry no input gestures, so
 * they run only from controls bound to them and only where a CommandBinding handles them.
 */
using System.Windows.Input;

namespace WelraTec.Wpf.Commands
{
   public class LibCommands
    {
       static LibCommands()
       {
           Add = new RoutedCommand("添加",typeof(LibCommands));
           Delete = new RoutedCommand("删除", typeof(LibCommands));
           Update = new RoutedCommand("修改", typeof(LibCommands));
           Search = new RoutedCommand("查找", typeof(LibCommands));
           Move = new RoutedCommand("移动", typeof(LibCommands));
       }

       public static RoutedCommand Add { get; private set; }
       public static RoutedCommand Delete { get; private set; }
       public static RoutedCommand Update { get; private set; }
       public static RoutedCommand Search { get; private set; }
       public static RoutedCommand Move { get; private set; }
    }
}
