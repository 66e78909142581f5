using System;

namespace RalriVio.Models.APIModel
{
    /// <summary>
    /// The district of a student as StudentApiCallPublic.GetStudentDistrictGuidByID answers it.
    /// </summary>
    public class DistrictResponse
    {
        public Guid GuidID { get; set; }
    }
}
