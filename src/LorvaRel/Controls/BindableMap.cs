/*
 * Mirrors a bound collection of pins onto the Pins of a MAUI Map subclass. When the bound value
 * changes, the property-changed callback empties the map's pins and copies every pin from the new
 * collection. It then subscribes to that collection's change notifications, so later adds,
 * removes, replaces and resets are replayed onto the map on the main thread.
 */
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LorvaRel.Controls
{
    public class BindableMap : Map
    {
        public IList<Pin> MapPins { get; set; }
        /// <summary>
        /// The callback runs only when a new value is assigned. It casts that value to
        /// ObservableCollection&lt;Pin&gt; and enumerates it, so the bound value must be a non-null
        /// ObservableCollection&lt;Pin&gt;.
        /// </summary>
        public static readonly BindableProperty MapPinsProperty =
            BindableProperty.Create("Pins", typeof(ObservableCollection<Pin>), typeof(BindableMap), new ObservableCollection<Pin>()
            , BindingMode.OneWay
            , null
            , propertyChanged: (b, o, n) =>
            {
                BindableMap bindable = (BindableMap)b;
                bindable.Pins.Clear();
                ObservableCollection<Pin> ctx = (ObservableCollection<Pin>)n;
                foreach (Pin item in ctx)
                {
                    bindable.Pins.Add(item);
                }
                // The handler captures this map, so the collection keeps pushing its changes to
                // it. Changes may be raised on any thread, so they are marshalled to the UI thread
                // before the map's Pins are touched.
                ctx.CollectionChanged += (sender, e) =>
                {
                    // The returned task is not awaited, so the handler returns before the map has
                    // been updated.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        switch (e.Action)
                        {
                            case NotifyCollectionChangedAction.Add:
                                if (e.NewItems != null)
                                {
                                    foreach (Pin pin in e.NewItems)
                                    {
                                        bindable.Pins.Add(pin);
                                    }
                                }
                                break;
                            case NotifyCollectionChangedAction.Remove:
                                if (e.OldItems != null)
                                {
                                    foreach (Pin pin in e.OldItems)
                                    {
                                        bindable.Pins.Remove(pin);
                                    }
                                }
                                break;
                            // Replace is applied as remove-old then add-new, and Add appends. So a
                            // pin replaced at index 2 of the source ends up last in the map's
                            // Pins.
                            case NotifyCollectionChangedAction.Replace:
                                if (e.OldItems != null)
                                {
                                    foreach (Pin pin in e.OldItems)
                                    {
                                        bindable.Pins.Remove(pin);
                                    }
                                }
                                if (e.NewItems != null)
                                {
                                    foreach (Pin pin in e.NewItems)
                                    {
                                        bindable.Pins.Add(pin);
                                    }
                                }
                                break;
                            // Reset events carry no item lists, so the map is simply emptied to
                            // match a cleared source.
                            case NotifyCollectionChangedAction.Reset:
                                bindable.Pins.Clear();
                                break;
                        }
                    });

                };
            });
    }
}
