namespace RalriVio.Pages.Coach {
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Controls.Internals;
    using Microsoft.Maui.Graphics;
    using RalriVio.Controls;
    
    
    public partial class StudentFormsTabPage : Microsoft.Maui.Controls.ContentView {
        
        private sealed partial class ss {
            
            /// <summary>
            /// Builds one list row: a ViewCell whose grid has a status image, title, tick box, a
            /// date label, start and end date frames and a separator line. Bindings with a plain
            /// path resolve against the row's form item.
            /// </summary>
            internal object LoadDataTemplate() {
                object FindRoot() {
                    // Scopes are searched in this order and the first one that names "Root" wins.
                    // If none does, root is null and both tap bindings below have no source to
                    // read the command from.
                    foreach (INameScope scope in new INameScope[] { _scope302, _scope293, _scope288, _scope156, _scope154, _scope0 }) {
                        object found = scope?.FindByName("Root");
                        if (found != null)
                            return found;
                    }
                    return null;
                }

                object Resource(string key) {
                    // Resources are looked up on the parent elements first, in the order they are
                    // listed. Application resources are used only when no parent VisualElement
                    // holds the key. A key found nowhere gives null, and that null is then set as
                    // the style or color.
                    foreach (object parent in parentValues) {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out object value))
                            return value;
                    }
                    if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out object appValue))
                        return appValue;
                    return null;
                }

                // Both date columns share this builder. The paths passed in differ, so the From
                // and To pickers bind to their own properties but have the same layout.
                Frame DateFrame(int column, string hasDatePath, string backgroundPath, string datePath, string visiblePath) {
                    Frame frame = new Frame {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };
                    Grid.SetRow(frame, 1);
                    Grid.SetColumn(frame, column);
                    frame.SetValue(VisualElement.StyleProperty, Resource("FrameStyle"));
                    // The frame's visibility hides the whole picker, background included. The
                    // trigger further down clears only the picker text.
                    frame.SetBinding(VisualElement.IsVisibleProperty, hasDatePath);
                    frame.SetBinding(VisualElement.BackgroundColorProperty, backgroundPath);

                    Grid pickerGrid = new Grid {
                        Margin = new Thickness(0, 0, 0, -2),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                    };

                    CustomDatePicker picker = new CustomDatePicker {
                        Format = "MM/dd/yyyy",
                        Margin = new Thickness(20, 0, 0, 0),
                        HorizontalOptions = LayoutOptions.CenterAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                    };
                    // The custom border value is set as the string "0", not a number.
                    picker.SetValue(CustomDatePicker.CustomBorderProperty, "0");
                    picker.SetValue(CustomDatePicker.NewStyleProperty, false);
                    picker.SetBinding(VisualElement.IsEnabledProperty, "IsEditable");
                    picker.SetBinding(DatePicker.DateProperty, datePath);
                    picker.SetValue(DatePicker.TextColorProperty, Resource("Black"));

                    // Value is the string "False", so the trigger fires only when the bound value
                    // compares equal to that text. When it fires, the date text turns transparent
                    // but the picker keeps its space and stays enabled.
                    DataTrigger hideText = new DataTrigger(typeof(CustomDatePicker)) {
                        Binding = new Binding(visiblePath),
                        Value = "False",
                    };
                    hideText.Setters.Add(new Setter { Property = DatePicker.TextColorProperty, Value = Colors.Transparent });
                    picker.Triggers.Add(hideText);

                    pickerGrid.Children.Add(picker);
                    frame.Content = pickerGrid;
                    return frame;
                }

                object root = FindRoot();

                ViewCell cell = new ViewCell();
                // Phone rows are 50 high and tablet rows 75. Row heights 30 + 35 + 10 plus two
                // spacings of 10 come to 95 on a phone, which is more than the cell height.
                cell.Height = new OnIdiom<double> { Phone = 50, Tablet = 75 };

                Grid grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    ColumnSpacing = new OnIdiom<double> { Phone = 5, Tablet = 10 },
                    RowSpacing = 10,
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 30d, Tablet = 40d } });
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 35d, Tablet = 45d } });
                grid.RowDefinitions.Add(new RowDefinition { Height = new OnIdiom<GridLength> { Phone = 10d, Tablet = 10d } });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new OnIdiom<GridLength> { Phone = 50d, Tablet = 80d } });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // Four columns are defined: a fixed image column, two equal star columns for the
                // dates, and a 20-wide end column.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });

                TapGestureRecognizer rowTap = new TapGestureRecognizer();
                // The command comes from the page object found as "Root", not from the item. The
                // parameter "." is the form item, so the page knows which form was tapped.
                rowTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("LVTapCommand", source: root));
                rowTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                grid.GestureRecognizers.Add(rowTap);

                Image statusImage = new Image {
                    HeightRequest = new OnIdiom<double> { Phone = 30, Tablet = 40 },
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                Grid.SetRow(statusImage, 0);
                Grid.SetColumn(statusImage, 0);
                statusImage.SetBinding(Image.SourceProperty, "FormValueStringDisplay");
                grid.Children.Add(statusImage);

                Label titleLabel = new Label {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                };
                Grid.SetRow(titleLabel, 0);
                Grid.SetColumn(titleLabel, 1);
                Grid.SetColumnSpan(titleLabel, 2);
                titleLabel.SetValue(VisualElement.StyleProperty, Resource("FormTitleLabel"));
                titleLabel.SetBinding(Label.TextProperty, "FormName");
                grid.Children.Add(titleLabel);

                ContentView checkBoxHolder = new ContentView {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 0, 20, 0),
                };
                Grid.SetRow(checkBoxHolder, 0);
                Grid.SetColumn(checkBoxHolder, 2);
                checkBoxHolder.SetBinding(VisualElement.IsVisibleProperty, "IsCheckboxVisible");

                // This tap has the same command and parameter as the row tap, so tapping around
                // the tick box runs the same action as tapping the row.
                TapGestureRecognizer checkBoxTap = new TapGestureRecognizer();
                checkBoxTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("LVTapCommand", source: root));
                checkBoxTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                checkBoxHolder.GestureRecognizers.Add(checkBoxTap);

                CheckBox activeCheckBox = new CheckBox();
                // Active is bound with the default binding mode, so the CheckBox can write its
                // checked state back to the item as well as the tap command running.
                activeCheckBox.SetBinding(CheckBox.IsCheckedProperty, "Active");
                activeCheckBox.SetValue(CheckBox.ColorProperty, Resource("CheckBoxColor"));
                checkBoxHolder.Content = activeCheckBox;
                grid.Children.Add(checkBoxHolder);

                Label dateLabel = new Label {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(10, 0, 10, 5),
                };
                Grid.SetRow(dateLabel, 1);
                Grid.SetColumn(dateLabel, 0);
                dateLabel.SetValue(VisualElement.StyleProperty, Resource("labelBlackStyle_Phone"));
                dateLabel.Text = "Date:";
                dateLabel.FontSize = new OnIdiom<double> { Phone = 12, Tablet = 18 };
                dateLabel.VerticalTextAlignment = TextAlignment.Center;
                grid.Children.Add(dateLabel);

                grid.Children.Add(DateFrame(1, "HasDateStart", "DatePickerBGCForFrom", "FromDateTimeForDatePicker", "IsVisibleDatePickerForFrom"));
                grid.Children.Add(DateFrame(2, "HasDateEnd", "DatePickerBGCForTo", "ToDateTimeForDatePicker", "IsVisibleDatePickerForTo"));

                BoxView separator = new BoxView();
                Grid.SetRow(separator, 2);
                Grid.SetColumn(separator, 0);
                // The span of 5 is greater than the four columns defined, so the separator runs
                // across the full row width.
                Grid.SetColumnSpan(separator, 5);
                separator.SetValue(VisualElement.StyleProperty, Resource("GlobalSepLine"));
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }
        }
    }
}
