// Stand-in for the MultiSelectTreeView control library, which no registry here serves.
// The default styles of the controls are in Themes/Generic.xaml of this assembly.
using System.Windows;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
