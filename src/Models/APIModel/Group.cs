/*
 * Carries a group's ID, name, record and logo URLs as strings; the DataContract and DataMember
 * names fix the serialized names to match the property names.
 */
using System.Runtime.Serialization;

namespace RalriVio.Models.APIModel
{
    [DataContract(Name = "Group")]
    public class Group
    {
        [DataMember(Name = "ID")]
        public string ID { get; set; }

        [DataMember(Name = "Logo")]
        public string Logo { get; set; }

        [DataMember(Name = "LogoThumbnail")]
        public string LogoThumbnail { get; set; }

        [DataMember(Name = "Name")]
        public string Name { get; set; }

        [DataMember(Name = "Record")]
        public string Record { get; set; }
    }
}
