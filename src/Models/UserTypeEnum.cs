/*
 * Names user roles by fixed integer values that are sparse, not sequential, so the enum's default
 * value 0 matches no member.
 */
namespace RalriVio.Models
{
	public enum UserTypeEnum
	{
		HEAD_COACH = 15,
		ATHLETIC_DIRECTOR = 16,
		ADMINISTRATOR = 17,
		ASSISTANT_COACH = 18,
		SECRETARY = 19,
		ATHLETIC_TRAINER = 20,
		/// <summary>
		/// The listing order does not follow value order, so compare values, not positions.
		/// </summary>
		ASSISTANT_ATHLETIC_DIRECTOR = 8469,
		FINE_ARTS_DIRECTOR = 14212,
		FINE_ARTS_ASSISTANT_DIRECTOR = 14213,
		TRANSPORTATION_DIRECTOR = 8468,
		NON_USER = 8470,
		READ_ONLY = 8471,
		STADIUM_MANAGER = 10356,
		EVENT_STAFF = 12997,
		PROGRAM_DIRECTOR = 14214,
		HEAD_OF_SCHOOL = 14215,
		ASSISTANT_PROGRAM_DIRECTOR = 14216,
		SYSTEM_ADMINISTRATOR = 14674,
		SUPERINTENDENT_ATHLETIC_MODE = 16290,
		SUPERINTENDENT_FINE_ARTS_MODE = 16291
	}
}
