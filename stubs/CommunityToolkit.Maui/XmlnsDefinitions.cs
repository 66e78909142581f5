// Stand-in for the CommunityToolkit.Maui package (not served here): the toolkit's XAML namespace
// http://schemas.microsoft.com/dotnet/2022/maui/toolkit, mapped onto the CLR namespaces that the
// app's XAML uses through it.
using Microsoft.Maui.Controls;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Views")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Behaviors")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/dotnet/2022/maui/toolkit", "CommunityToolkit.Maui.Converters")]
