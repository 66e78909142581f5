/*
 * Shows a SimpleCheckBox as an Android AppCompatCheckBox with its box graphic removed, and syncs
 * state both ways. Native check changes are written to the element, and element changes to Checked
 * or CheckBoxIsEnabled are copied to the native control.
 */
using System.ComponentModel;

using Android.Content;
using Android.Graphics.Drawables;

using AndroidX.AppCompat.Widget;

using RalriVio.Controls;

using SimpleCheckBox = RalriVio.Controls.SimpleCheckBox;


public class SimpleCheckBoxRenderer : Microsoft.Maui.Controls.Compatibility.Platform.Android.ViewRenderer<SimpleCheckBox, AppCompatCheckBox>
{
    public SimpleCheckBoxRenderer(Context c) : base(c)
    {
    }

    protected override void OnElementChanged(Microsoft.Maui.Controls.Platform.ElementChangedEventArgs<SimpleCheckBox> e)
    {
        base.OnElementChanged(e);

        if (Element == null)
        {
            return;
        }

        if (e.NewElement != null)
        {
            // The native view is built only once; when the element is replaced later, the existing
            // control is reused and only its state is refreshed.
            if (Control == null)
            {
                AppCompatCheckBox checkBox = new AppCompatCheckBox(Context);

                // Push native check changes back to the element
                checkBox.CheckedChange += CheckBox_CheckedChange;
                checkBox.SetButtonDrawable(null);

                SetNativeControl(checkBox);
            }

            // Update control properties
            Control.Checked = e.NewElement.Checked;
            Control.Enabled = e.NewElement.CheckBoxIsEnabled;
        }
    }

    private void CheckBox_CheckedChange(object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs e)
    {
        // This change comes back through OnElementPropertyChanged with the same value, and Android
        // raises no new check event for an unchanged state, so the loop stops.
        Element.Checked = e.IsChecked;
    }

    protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        base.OnElementPropertyChanged(sender, e);

        // Other property names are ignored.
        switch (e.PropertyName)
        {
            case nameof(SimpleCheckBox.Checked):
                Control.Checked = Element.Checked;
                break;
            case nameof(SimpleCheckBox.CheckBoxIsEnabled):
                Control.Enabled = Element.CheckBoxIsEnabled;
                break;
        }
    }
}
