/*
 * Builds the app's resource dictionary in code: two XAML dictionaries are merged in first, then
 * named colors, styles and font entries are added, and the result plus three converters go into
 * Resources. Order matters, because several styles read earlier entries through resources["..."],
 * so a color or font must be added before any style that looks it up.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using RalriVio.Controls;
using RalriVio.Converters;
using Compat = Microsoft.Maui.Controls.Compatibility;
using CheckBox = Microsoft.Maui.Controls.CheckBox;

namespace RalriVio
{
    public partial class App : Application
    {
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(LoadDictionary("Resources/Styles/Colors.xaml"));
            resources.MergedDictionaries.Add(LoadDictionary("Resources/Styles/Styles.xaml"));

            // Named colors
            resources.Add("menuTextColor", Color.FromArgb("#002E62"));
            resources.Add("BackgroundColor", Color.FromArgb("#002E62"));
            resources.Add("BackgroundColor2", Color.FromArgb("#1E3160"));
            resources.Add("BackgroundColor3", Color.FromArgb("#294F7B"));
            resources.Add("BackgroundColor4", Color.FromArgb("#03448D"));
            resources.Add("BackgroundColor5", Color.FromArgb("#879DB5"));
            resources.Add("BackgroundColor6", Color.FromArgb("#879DB5"));
            resources.Add("GradientColor", Color.FromArgb("#879DB5"));
            resources.Add("textColor", Color.FromArgb("#002D62"));
            resources.Add("textColor2", Color.FromArgb("#294F7B"));
            resources.Add("textColor3", Color.FromArgb("#1E3160"));
            resources.Add("buttonColor", Color.FromArgb("#03448D"));
            resources.Add("buttonBorderColor", Color.FromArgb("#03448D"));
            resources.Add("Color1", Color.FromArgb("#355983"));
            resources.Add("LightGray", Color.FromArgb("#666666"));
            resources.Add("LighterGray", Color.FromArgb("#E6E6E6"));
            resources.Add("AttachementColor", Color.FromArgb("#4E70E6"));
            resources.Add("ArchiveColor", Color.FromArgb("#D95946"));
            resources.Add("PrimaryBlueColor", Color.FromArgb("#2680EB"));
            resources.Add("NotifyColor", Color.FromArgb("#E68C22"));
            resources.Add("FilterMessagesColor", Color.FromArgb("#333333"));
            resources.Add("TextColorOfFields", Color.FromArgb("#666666"));
            resources.Add("PinkColor", Color.FromArgb("#FF4081"));
            resources.Add("disableColor", Color.FromArgb("#B8B8B8"));
            resources.Add("lightGray", Color.FromArgb("#E0E0E0"));
            resources.Add("TitleBackgroundColor", Color.FromArgb("#1E3160"));
            resources.Add("RemoveStudentColor", Color.FromArgb("#1E3160"));
            resources.Add("GreyColor", Color.FromArgb("#B3B3B3"));
            resources.Add("GreenColor", Color.FromArgb("#45C05F"));
            resources.Add("OffWhiteColor", Color.FromArgb("#F7F7F8"));
            resources.Add("WhiteColor", Color.FromArgb("#FFFFFF"));
            resources.Add("CopyBtnColor", Color.FromArgb("#EE0052"));
            resources.Add("BlueTextColor", Color.FromArgb("#1F71D3"));
            resources.Add("CheckBoxColor", Color.FromArgb("#2986CC"));
            resources.Add("InactiveColor", Color.FromArgb("#777777"));
            resources.Add("InvisibleColor", Color.FromArgb("#00000000"));
            resources.Add("WhiteBackgroundColor", Color.FromArgb("#E4E4E4"));
            resources.Add("GrayTextColor", Color.FromArgb("#343434"));
            resources.Add("BlackColor", Color.FromArgb("#000000"));
            resources.Add("BoxViewGrayColor", Color.FromArgb("#999999"));
            resources.Add("GrayBorderColor", Color.FromArgb("#707070"));
            resources.Add("GrayBackgroundColor", Color.FromArgb("#707070"));
            resources.Add("RedTextColor", Color.FromArgb("#FF3B30"));
            resources.Add("BlueBackgroundColor", Color.FromArgb("#213A6B"));
            resources.Add("BoxViewWhiteColor", Color.FromArgb("#F4F4F4"));
            resources.Add("SwitchRedColor", Color.FromArgb("#AB0535"));
            resources.Add("BackgroundDarkGrayColor", Color.FromArgb("#2B2B2B"));
            resources.Add("BlueTextColor2", Color.FromArgb("#29ABE2"));
            resources.Add("ButtonBackgroundGrayColor", Color.FromArgb("#686868"));
            resources.Add("PrimaryBlueTextColor", Color.FromArgb("#213A6B"));
            resources.Add("LabelDarkGrayColor", Color.FromArgb("#343434"));
            resources.Add("BoxViewSilverBackgroundColor", Color.FromArgb("#CCCCCC"));
            resources.Add("LightBlackTextColor", Color.FromArgb("#181515"));
            resources.Add("LightGrayTitleColor", Color.FromArgb("#707070"));
            resources.Add("LightGrayTextColor", Color.FromArgb("#777777"));
            resources.Add("InventoryTextColor", Color.FromArgb("#337AB7"));
            resources.Add("TittleTextColor", Color.FromArgb("#333333"));
            resources.Add("NameColor", Color.FromArgb("#3F6189"));
            resources.Add("BorderBackgroundColor", Color.FromArgb("#F2F2F2"));
            resources.Add("GridBackgroundColor", Color.FromArgb("#004393"));
            resources.Add("FrameBackgroundColor", Color.FromArgb("#F0F0F0"));
            resources.Add("DateAndTimeOfTreatmentColor", Color.FromArgb("#989898"));
            resources.Add("FrameTransparentBorderColor", Color.FromArgb("#90CCCCCC"));
            resources.Add("HealthDataTextColor", Color.FromArgb("#CCCCCC"));
            resources.Add("EditOrAttachmentTextColor", Color.FromArgb("#2680EA"));
            resources.Add("ErrorTextColor", Color.FromArgb("#B94C44"));
            resources.Add("EligibleTextColor", Color.FromArgb("#4CB944"));
            resources.Add("LinkTextColor", Color.FromArgb("#0088FF"));
            resources.Add("WarningColor", Color.FromArgb("#FFF77D"));
            resources.Add("StarColor", Color.FromArgb("#DC4949"));
            resources.Add("BoxViewBackgroundColor", Color.FromArgb("#606060"));
            resources.Add("AddressLinkTextColor", Color.FromArgb("#007AFF"));

            // Styles
            resources.Add("BlueLabel", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#213A6B")),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.Start),
                SetterFor(Label.FontSizeProperty, 14d)));

            resources.Add("HealthDataLabel", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#343434")),
                SetterFor(Label.FontSizeProperty, ByIdiom(20d, 14d)),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Center)));

            resources.Add("HealthDataLabelSpan", NewStyle(typeof(Span),
                SetterFor(Span.TextColorProperty, Color.FromArgb("#343434")),
                SetterFor(Span.FontSizeProperty, ByIdiom(20d, 14d))));

            resources.Add(NewStyle(typeof(Button),
                SetterFor(VisualElement.BackgroundColorProperty, resources["BackgroundColor4"]),
                SetterFor(Button.TextColorProperty, Colors.White),
                SetterFor(Button.CornerRadiusProperty, 7),
                SetterFor(Button.TextTransformProperty, TextTransform.Uppercase)));

            resources.Add(NewStyle(typeof(ContentPage),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White)));

            resources.Add("labelBlackStyle_Phone", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, ByIdiom(16d, 12d)),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold)));

            resources.Add("descriptionLabelStyle_Phone", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, ByIdiom(16d, 12d))));

            resources.Add("descriptionLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, 12d)));

            resources.Add("MasterBackground", NewStyle(typeof(StackLayout),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#FFFFFF")),
                SetterFor(StackLayout.OrientationProperty, StackOrientation.Vertical),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand)));

            resources.Add("BodyLayout", NewStyle(typeof(StackLayout),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.MarginProperty, new Thickness(20d))));

            resources.Add("labelStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#000000")),
                SetterFor(Label.FontSizeProperty, ByIdiom(18d, 14d)),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold)));

            resources.Add("GridMenuStyle", NewStyle(typeof(Grid),
                SetterFor(Grid.RowSpacingProperty, 0d),
                SetterFor(Grid.ColumnSpacingProperty, 0d)));

            resources.Add("MasterWrapper", NewStyle(typeof(Compat.Grid),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand)));

            resources.Add("StarSignLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#DC4949")),
                SetterFor(Label.FontSizeProperty, 18d),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold)));

            resources.Add("BodyWrapperPadding", 0d);

            resources.Add("BodyWrapper", NewStyle(typeof(StackLayout),
                SetterFor(Compat.RelativeLayout.XConstraintProperty, Compat.Constraint.RelativeToParent(parent => parent.X)),
                SetterFor(Compat.RelativeLayout.WidthConstraintProperty, Compat.Constraint.RelativeToParent(parent => parent.Width)),
                SetterFor(Compat.RelativeLayout.HeightConstraintProperty, new Binding("PageHeightConstraint")),
                SetterFor(Microsoft.Maui.Controls.Layout.PaddingProperty, new DynamicResource("BodyWrapperPadding")),
                SetterFor(StackBase.SpacingProperty, 0d),
                SetterFor(View.MarginProperty, new Thickness(0d, 50d, 0d, -50d)),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#FFFFFF"))));

            resources.Add("BodyWrapperGrid", NewStyle(typeof(Grid),
                SetterFor(Compat.RelativeLayout.XConstraintProperty, Compat.Constraint.RelativeToParent(parent => parent.X)),
                SetterFor(Compat.RelativeLayout.WidthConstraintProperty, Compat.Constraint.RelativeToParent(parent => parent.Width)),
                SetterFor(Compat.RelativeLayout.HeightConstraintProperty, Compat.Constraint.RelativeToParent(parent => parent.Height - 50d)),
                SetterFor(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(0d)),
                SetterFor(View.MarginProperty, new Thickness(0d, 50d, 0d, -50d)),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#FFFFFF"))));

            resources.Add("GlobalSepLine", NewStyle(typeof(BoxView),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(VisualElement.HeightRequestProperty, 1d),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#CCCCCC"))));

            var globalBoldFont = new OnPlatform<string>();
            globalBoldFont.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = "sans-serif" });
            resources.Add("GlobalLabel-Bold", NewStyle(typeof(Label),
                SetterFor(Label.FontFamilyProperty, globalBoldFont),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold)));

            // Fonts
            resources.Add("InterBlack", FontFor("inter_black"));
            resources.Add("InterBold", FontFor("inter_bold"));
            resources.Add("InterExtraBold", FontFor("inter_extra_bold"));
            resources.Add("InterExtraLight", FontFor("inter_extra_light"));
            resources.Add("InterLight", FontFor("inter_light"));
            resources.Add("InterMedium", FontFor("inter_medium"));
            resources.Add("InterRegular", FontFor("inter_regular"));
            resources.Add("InterSemiBold", FontFor("inter_sem_bold"));
            resources.Add("InterThin", FontFor("inter_thin"));
            resources.Add("RobotoMedium", FontFor("roboto_medium"));
            resources.Add("RobotoRegular", FontFor("roboto_regular"));
            resources.Add("OpenSansRegular", FontFor("OpenSans-Regular"));
            resources.Add("OpenSansSemibold", FontFor("OpenSans-Semibold"));

            resources.Add("InterBoldLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.FontFamilyProperty, resources["InterBold"]),
                SetterFor(Label.FontSizeProperty, 14d),
                SetterFor(Label.TextColorProperty, Colors.Black)));

            resources.Add("InterRegularLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.FontFamilyProperty, resources["InterRegular"]),
                SetterFor(Label.FontSizeProperty, 12d),
                SetterFor(Label.TextColorProperty, Colors.Black)));

            resources.Add("InterBoldPickerStyle", NewStyle(typeof(CustomPicker),
                SetterFor(Picker.FontFamilyProperty, resources["InterBold"]),
                SetterFor(Picker.FontSizeProperty, 16d),
                SetterFor(Picker.TitleColorProperty, resources["LightGray"]),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.Transparent)));

            resources.Add("FieldFrameStyle", NewStyle(typeof(Frame),
                SetterFor(Frame.HasShadowProperty, false),
                SetterFor(Frame.BorderColorProperty, Color.FromArgb("#666666")),
                SetterFor(Frame.CornerRadiusProperty, 3f),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.CenterAndExpand),
                SetterFor(Compat.Layout.PaddingProperty, new Thickness(10d)),
                SetterFor(VisualElement.WidthRequestProperty, 280d),
                SetterFor(View.MarginProperty, new Thickness(0d, 10d, 0d, 0d))));

            resources.Add("SwipeLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.FontFamilyProperty, resources["InterBold"]),
                SetterFor(Label.FontSizeProperty, 14d),
                SetterFor(Label.TextColorProperty, Colors.White),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.Center),
                SetterFor(Label.HorizontalTextAlignmentProperty, TextAlignment.Center)));

            resources.Add("CheckboxLabelStyle_Phone", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, 9d),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand),
                SetterFor(View.MarginProperty, new Thickness(0d, 0d, 0d, 0d))));

            resources.Add("HealthExpanderSeparator", NewStyle(typeof(BoxView),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Start),
                SetterFor(VisualElement.HeightRequestProperty, 1d),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#E0E0E0"))));

            resources.Add("PrimaryButtonStyle", NewStyle(typeof(Button),
                SetterFor(Button.FontFamilyProperty, resources["InterBold"]),
                SetterFor(Button.FontSizeProperty, 15d),
                SetterFor(Button.TextColorProperty, Colors.White),
                SetterFor(Button.CornerRadiusProperty, 5),
                SetterFor(VisualElement.BackgroundColorProperty, resources["LightGray"]),
                SetterFor(Button.BorderWidthProperty, 0d),
                SetterFor(VisualElement.HeightRequestProperty, 50d)));

            resources.Add("ContentButtonLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.FontFamilyProperty, resources["InterBold"]),
                SetterFor(Label.FontSizeProperty, 14d),
                SetterFor(Label.TextColorProperty, Colors.White),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Center)));

            resources.Add("CheckboxStyle", NewStyle(typeof(CheckBox),
                SetterFor(CheckBox.ColorProperty, resources["PrimaryBlueColor"]),
                SetterFor(VisualElement.VisualProperty, new VisualTypeConverter().ConvertFromInvariantString("Material"))));

            resources.Add("ButtonFrameStyle", NewStyle(typeof(Frame),
                SetterFor(VisualElement.BackgroundColorProperty, resources["LightGray"]),
                SetterFor(Compat.Layout.PaddingProperty, new Thickness(5d, 10d)),
                SetterFor(Frame.HasShadowProperty, false),
                SetterFor(Frame.CornerRadiusProperty, 5f)));

            resources.Add(NewStyle(typeof(NavigationPage),
                SetterFor(NavigationPage.BarBackgroundColorProperty, Color.FromArgb("#FFFFFF")),
                SetterFor(NavigationPage.BarTextColorProperty, Color.FromArgb("#858585"))));

            resources.Add(NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Colors.Black),
                SetterFor(Label.FontSizeProperty, ByIdiom(18d, 14d))));

            resources.Add(NewStyle(typeof(Frame),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White),
                SetterFor(Frame.HasShadowProperty, false)));

            resources.Add(NewStyle(typeof(BindablePicker),
                SetterFor(Picker.TextColorProperty, Colors.Black),
                SetterFor(Picker.TitleColorProperty, Color.FromArgb("#141414"))));

            resources.Add("PickerStyle", NewStyle(typeof(BindablePicker),
                SetterFor(VisualElement.HeightRequestProperty, 30d),
                SetterFor(Picker.FontFamilyProperty, resources["InterRegular"]),
                SetterFor(BindablePicker.CustomFontSizeProperty, "15"),
                SetterFor(Picker.TitleColorProperty, Color.FromArgb("#141414")),
                SetterFor(Picker.TextColorProperty, Colors.Black)));

            resources.Add("HealthDescriptorLabel", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#989898")),
                SetterFor(Label.FontSizeProperty, ByIdiom(20d, 13d)),
                SetterFor(View.MarginProperty, new Thickness(0d, 0d, 0d, 1d)),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.End)));

            resources.Add("HealthSeparator", NewStyle(typeof(BoxView),
                SetterFor(VisualElement.HeightRequestProperty, 1d),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#E6E6E6")),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.MarginProperty, new Thickness(20d, 0d))));

            resources.Add("HealthFormNameLabel", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#343434")),
                SetterFor(Label.FontSizeProperty, 14d)));

            resources.Add("HealthFormDetailLabel", NewStyle(typeof(Label),
                SetterFor(Label.FontSizeProperty, 12d),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#989898"))));

            resources.Add("HealthFormDetailDarkLabel", NewStyle(typeof(Label),
                SetterFor(Label.FontSizeProperty, 12d),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#343434"))));

            resources.Add("HealthExpanderHeaderStack", NewStyle(typeof(StackLayout),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Start),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.Fill),
                SetterFor(StackLayout.OrientationProperty, StackOrientation.Horizontal),
                SetterFor(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(20d, 0d)),
                SetterFor(VisualElement.HeightRequestProperty, 60d),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#F7F7F7"))));

            resources.Add("HealthDisplayInfoStack", NewStyle(typeof(StackLayout),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Start),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.Fill),
                SetterFor(Microsoft.Maui.Controls.Layout.PaddingProperty, new Thickness(20d, 30d))));

            resources.Add("LinkBtn", NewStyle(typeof(Button),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#FFFFFF")),
                SetterFor(Button.BorderColorProperty, Color.FromArgb("#FFFFFF")),
                SetterFor(Button.FontSizeProperty, 14d),
                SetterFor(Button.TextColorProperty, Color.FromArgb("#03448D")),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Start)));

            resources.Add("BlueOutline", NewStyle(typeof(Button),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White),
                SetterFor(Button.BorderColorProperty, resources["BackgroundColor4"]),
                SetterFor(Button.FontSizeProperty, 14d),
                SetterFor(Button.TextColorProperty, new DynamicResource("textColor3")),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand)));

            resources.Add("DetailBackground", NewStyle(typeof(StackLayout),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White),
                SetterFor(StackLayout.OrientationProperty, StackOrientation.Vertical),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand)));

            resources.Add(NewStyle(typeof(ListView),
                SetterFor(VisualElement.BackgroundColorProperty, Color.FromArgb("#FFFFFF"))));

            resources.Add("labelBlackStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, 12d),
                SetterFor(Label.FontAttributesProperty, FontAttributes.Bold)));

            resources.Add("CheckboxLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#181515")),
                SetterFor(Label.FontSizeProperty, 10d),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.CenterAndExpand),
                SetterFor(View.MarginProperty, new Thickness(5d, 0d, 5d, 0d))));

            resources.Add("ExpanderHeaderLabelStyle", NewStyle(typeof(Label),
                SetterFor(Label.TextColorProperty, Color.FromArgb("#343434")),
                SetterFor(Label.FontSizeProperty, 14d),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Center),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.Start)));

            resources.Add("CheckBoxAndLabelStack", NewStyle(typeof(StackLayout),
                SetterFor(StackLayout.OrientationProperty, StackOrientation.Horizontal),
                SetterFor(View.MarginProperty, new Thickness(0d, 5d, 0d, 5d))));

            resources.Add("BodyLayout_Phone", NewStyle(typeof(StackLayout),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.MarginProperty, new Thickness(10d))));

            resources.Add("CheckBoxAndLabelStack_Phone", NewStyle(typeof(StackLayout),
                SetterFor(StackLayout.OrientationProperty, StackOrientation.Horizontal),
                SetterFor(View.MarginProperty, new Thickness(0d, 0d, 0d, 0d))));

            resources.Add(NewStyle(typeof(Border),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White)));

            resources.Add(NewStyle(typeof(Switch),
                SetterFor(Switch.ThumbColorProperty, Color.FromArgb("#ECECEC"))));

            resources.Add("FrameStyle", NewStyle(typeof(Frame),
                SetterFor(Frame.CornerRadiusProperty, 10f),
                SetterFor(Compat.Layout.PaddingProperty, new Thickness(5d)),
                SetterFor(Frame.BorderColorProperty, Colors.LightGray),
                SetterFor(Frame.HasShadowProperty, false)));

            resources.Add(NewStyle(typeof(CustomEditor),
                SetterFor(Editor.TextColorProperty, Colors.Black)));

            resources.Add(NewStyle(typeof(Editor),
                SetterFor(Editor.TextColorProperty, Colors.Black)));

            resources.Add(NewStyle(typeof(CustomEntry),
                SetterFor(Entry.TextColorProperty, Colors.Black),
                SetterFor(VisualElement.HeightRequestProperty, ByIdiom(45d, 40d)),
                SetterFor(Entry.FontSizeProperty, ByIdiom(18d, 14d))));

            resources.Add(NewStyle(typeof(Entry),
                SetterFor(Entry.TextColorProperty, Colors.Black)));

            resources.Add(NewStyle(typeof(CustomListView),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White)));

            resources.Add("MasterBody", NewStyle(typeof(Grid),
                SetterFor(Grid.RowDefinitionsProperty, new RowDefinitionCollection(
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto))),
                SetterFor(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star))),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White)));

            resources.Add("ChildBody", NewStyle(typeof(StackLayout),
                SetterFor(Grid.RowProperty, 1),
                SetterFor(Grid.ColumnProperty, 0),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Fill)));

            resources.Add("CoachMasterBody", NewStyle(typeof(Grid),
                SetterFor(Grid.RowDefinitionsProperty, new RowDefinitionCollection(
                    new RowDefinition(new GridLength(50d)),
                    new RowDefinition(GridLength.Star),
                    new RowDefinition(GridLength.Auto))),
                SetterFor(Grid.ColumnDefinitionsProperty, new ColumnDefinitionCollection(
                    new ColumnDefinition(GridLength.Star))),
                SetterFor(VisualElement.BackgroundColorProperty, Colors.White)));

            resources.Add("CoachChildBody", NewStyle(typeof(StackLayout),
                SetterFor(Grid.RowProperty, 1),
                SetterFor(Grid.ColumnProperty, 0),
                SetterFor(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand),
                SetterFor(View.VerticalOptionsProperty, LayoutOptions.Fill)));

            resources.Add("RedStar", NewStyle(typeof(Span),
                SetterFor(Span.TextColorProperty, Colors.Red),
                SetterFor(Span.FontSizeProperty, 12d),
                SetterFor(Span.FontAttributesProperty, FontAttributes.None)));

            Resources.Add("colorToImageConverter", new ColorToImageConverter());
            Resources.Add("NaWithFlagConverter", new NullToNATextConverter());
            Resources.Add("boolToBoolInverseConverter", new BoolToBoolInverseConverter());
            Resources.Add(resources);
        }

        /// <summary>
        /// Finds the compiled type registered for this XAML path; First throws if the assembly has
        /// no attribute with that path.
        /// </summary>
        private static ResourceDictionary LoadDictionary(string path)
        {
            // MAUI 10 loads a dictionary by its path (SetAndLoadSource) only under XAML hot
            // reload, so the type that the build made from the XAML file at this path is created
            // instead.
            var resourceId = typeof(App).Assembly.GetCustomAttributes<Microsoft.Maui.Controls.Xaml.XamlResourceIdAttribute>()
                .First(attribute => attribute.Path == path);
            return (ResourceDictionary)Activator.CreateInstance(resourceId.Type);
        }

        private static Style NewStyle(Type targetType, params Setter[] setters)
        {
            var style = new Style(targetType);
            foreach (var setter in setters)
            {
                style.Setters.Add(setter);
            }
            return style;
        }

        private static Setter SetterFor(BindableProperty property, object value)
        {
            return new Setter { Property = property, Value = value };
        }

        /// <summary>
        /// Picks the size once, when the style is built: ByIdiom(20, 14) gives 20 on a tablet and
        /// 14 on any other idiom.
        /// </summary>
        private static double ByIdiom(double tablet, double phone)
        {
            return DeviceInfo.Idiom == DeviceIdiom.Tablet ? tablet : phone;
        }

        private static OnPlatform<string> FontFor(string fontName)
        {
            var font = new OnPlatform<string>();
            font.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = fontName });
            font.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = fontName });
            return font;
        }
    }
}
