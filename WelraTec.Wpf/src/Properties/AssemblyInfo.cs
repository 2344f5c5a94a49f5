using System.Windows;

// Default styles of the controls and the ComponentResourceKey resources are in Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
