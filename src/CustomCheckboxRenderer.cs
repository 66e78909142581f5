using System.ComponentModel;

using Android.Content;
using Android.Graphics;

using AndroidX.AppCompat.Widget;

using RalriVio.Controls;
using RalriVio.Helpers;

using CheckBox = RalriVio.Controls.CheckBox; // Specify the CheckBox class from Controls


/// <summary>
/// Shows the shared CheckBox as an AppCompatCheckBox and keeps Checked and CheckBoxIsEnabled in
/// step in both directions.
/// </summary>
public class CustomCheckboxRenderer : Microsoft.Maui.Controls.Handlers.Compatibility.ViewRenderer<CheckBox, AppCompatCheckBox>
{
    public CustomCheckboxRenderer(Context context) : base(context)
    {
    }

    protected override void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<CheckBox> e)
    {
        base.OnElementChanged(e);

        // With no element attached there is nothing to sync, so return before Control is touched.
        if (Element == null)
        {
            return;
        }

        // The native view is built only once; a later element change reuses it and only copies
        // state below.
        if (Control == null)
        {
            // Define states for the checkbox
            int[][] states = new int[][]{
                new int[] { global::Android.Resource.Attribute.StateEnabled }, // enabled
                new int[] { -global::Android.Resource.Attribute.StateEnabled }, // disabled
                new int[] { global::Android.Resource.Attribute.StateChecked }, // checked
                new int[] { global::Android.Resource.Attribute.StatePressed } // pressed
            };

            // Read the element's CheckBoxColor property
            string dynamicColorValue = Element.CheckBoxColor;

            // Create an array of colors based on the dynamic color
            int[] colors = new int[]
            {
                Android.Graphics.Color.ParseColor(dynamicColorValue), // enabled
                Android.Graphics.Color.ParseColor("#b8b8b8"), // disabled
                Android.Graphics.Color.ParseColor(dynamicColorValue), // checked
                Android.Graphics.Color.ParseColor(dynamicColorValue)  // pressed
        };

            // Initialize the checkbox control
            AppCompatCheckBox checkBox = new AppCompatCheckBox(Context);

            // Push native check changes back to the element
            checkBox.CheckedChange += CheckBox_CheckedChange;

            // Attach the native control on Android L and newer
            if (CommonHelper.ConvertToInteger(Android.OS.Build.VERSION.Sdk) >= 21)
            {
                // Apply the state colours as the check box tint
                checkBox.ButtonTintList = new Android.Content.Res.ColorStateList(states, colors);

                // Only this call makes the new check box the renderer's Control, which the state
                // copy below relies on.
                SetNativeControl(checkBox);
            }
        }

        // Copy state from the incoming element so a reused control shows it, not the previous
        // element's state.
        if (e.NewElement != null)
        {
            // Update control properties
            Control.Checked = e.NewElement.Checked;
            Control.Enabled = e.NewElement.CheckBoxIsEnabled;
        }
    }

    private void CheckBox_CheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
    {
        Element.Checked = e.IsChecked;
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        // CheckBoxColor is read only when the control is built; on change, only these two
        // properties are mirrored.
        switch (e.PropertyName)
        {
            case nameof(CheckBox.Checked):
                Control.Checked = Element.Checked;
                break;
            case nameof(CheckBox.CheckBoxIsEnabled):
                Control.Enabled = Element.CheckBoxIsEnabled;
                break;
        }
    }
}
