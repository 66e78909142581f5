using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RalriVio.Pages.Coach;

[XamlFilePath("Pages/Coach/NewInjuryOverviewPage.xaml")]
public partial class NewInjuryOverviewPage : ContentView
{
    /// <summary>
    /// Opens with the first injury type, the first location and today's date already chosen, so a
    /// saved form never has an empty picker or date.
    /// </summary>
    public NewInjuryOverviewPage()
    {
        InitializeComponent();

        InjuryTypePicker.SelectedIndex = 0;
        InjuryLocationPicker.SelectedIndex = 0;
        InjuryDatePicker.Date = DateTime.Now.Date;
    }

    private void OnPainLevelSliderValueChanged(object sender, ValueChangedEventArgs e)
    {
        //take in the value of the slider/
        double value = e.NewValue;

        //default padding to add to the slider/
        double horizontalPadding = 14;

        //pillwidth + the horizontal padding depending on the value for 100%  slider value,this will place the indicator on the far right.
        double maxX = PainIndicatorLayout.Width - PainIndicator.WidthRequest - horizontalPadding;

        //the horizontal padding depending on the slider, at 0% the x will just be 14. 
        //0% = padding,so the pill is just showing half on the rectangle.
        double x = ((value / 100) * maxX) + horizontalPadding;

        //displays the x and y axis of the pill that can slide.
        PainIndicator.TranslationX = x;
        // Centres the pill vertically; this uses Height, so before layout has run it gives 0 minus
        // half the pill height.
        PainIndicator.TranslationY = (PainIndicatorLayout.Height / 2) - (PainIndicator.HeightRequest / 2);

        // gradient colours the pill moves through.
        Color rectangleLayoutStartColour = Color.FromArgb("#40f57a");
        Color rectangleLayoutMiddleColour = Color.FromArgb("#fc973e");
        Color rectangleLayoutEndColour = Color.FromArgb("#de2328");

        Color currentColor;
        // A value of exactly 50 takes this branch with t = 1, giving the pure middle colour, so
        // both halves meet at the same orange.
        if (value <= 50)
        {
            // start from the value being 0 then interpolate the value and return the new pillColor value/
            double gradientLowerPoint = 0;
            double gradientUpperPoint = 50;

            //straight change to be used to change to decimal value
            double straightChange = value - gradientLowerPoint;
            double totalSpan = gradientUpperPoint - gradientLowerPoint;
            // Turns the value into a 0 to 1 fraction within this half, e.g. a value of 25 gives 25
            // / 50 = 0.5.
            double changeDecimal = straightChange / totalSpan;

            currentColor = InterpolateColor(rectangleLayoutStartColour, rectangleLayoutMiddleColour, changeDecimal);
        }
        else
        {
            double gradientLowerPoint = 50;
            double gradientUpperPoint = 100;

            double straightChange = value - gradientLowerPoint;
            double totalSpan = gradientUpperPoint - gradientLowerPoint;
            // A value of 75 gives (75 - 50) / 50 = 0.5, halfway from orange to red.
            double changeDecimal = straightChange / totalSpan;

            currentColor = InterpolateColor(rectangleLayoutMiddleColour, rectangleLayoutEndColour, changeDecimal);
        }

        PainIndicator.BackgroundColor = currentColor;
    }

    /// <summary>
    /// Blends each channel in a straight line, so t = 0 gives startColor and t = 1 gives endColor;
    /// alpha is not carried over.
    /// </summary>
    private Color InterpolateColor(Color startColor, Color endColor, double t)
    {
        //get the initial colour and the final colour and then the required amount of colours to go from one to another
        double r = startColor.Red + ((endColor.Red - startColor.Red) * t);
        double g = startColor.Green + ((endColor.Green - startColor.Green) * t);
        double b = startColor.Blue + ((endColor.Blue - startColor.Blue) * t);

        return Color.FromRgb(r, g, b);
    }
}
