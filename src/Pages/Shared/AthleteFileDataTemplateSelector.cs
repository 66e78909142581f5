/*
 * Picks the list cell template for each athlete file item by its runtime type: a regular note gets
 * RegularNoteViewCellTemplate and an injury file gets InjuryFileViewCellTemplate.
 */
using LorvaRel.Objects;
using RalriVio.Helpers;
using RalriVio.Models;

using System;
using Microsoft.Maui.Controls;

namespace RalriVio.Pages.Shared;

public class AthleteFileDataTemplateSelector : DataTemplateSelector
{
    public Microsoft.Maui.Controls.DataTemplate RegularNoteViewCellTemplate
    {
        get; set;
    }

    public Microsoft.Maui.Controls.DataTemplate InjuryFileViewCellTemplate
    {
        get; set;
    }

    protected override Microsoft.Maui.Controls.DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        if (item is RegularNoteMobile)
            return RegularNoteViewCellTemplate;
        if (item is InjuryFile)
            return InjuryFileViewCellTemplate;
        else throw new Exception("Unknown type for AthleteFileDataTemplate");
    }
}
