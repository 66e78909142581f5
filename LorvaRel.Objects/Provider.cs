/*
 * Holds a provider's profile as plain properties: name and role, a picture link, specialties,
 * years of experience, the organisation by guid and name, and contact details.
 */
using System;
using System.Collections.Generic;

namespace LorvaRel.Objects
{
    /// <summary>
    /// A health provider's profile as the user details page shows it.
    /// </summary>
    public class Provider
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string RoleType { get; set; }
        public string ProfilePictureUrlSafe { get; set; }
        /// <summary>
        /// Nullable, so a provider may have no primary specialty. SecondarySpecialties has no
        /// initializer, so it starts null rather than empty.
        /// </summary>
        public int? PrimarySpecialtyId { get; set; }
        public List<ProviderSpecialty> SecondarySpecialties { get; set; }
        public int YearsOfExperience { get; set; }
        public Guid OrgGuid { get; set; }
        public string OrgName { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Email { get; set; }
        public string PhoneNumber { get; set; }
    }
}
