/*
 * Pairs a school year number with the start and end dates of a range.
 */
using System;

namespace RalriVio.Models.APIModel
{
    public class FormScheduleDateRangeModel
    {
        public int SchoolYear { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
