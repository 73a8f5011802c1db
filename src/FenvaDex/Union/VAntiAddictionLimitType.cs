using UnityEngine;

namespace FenvaDex.Union
{
	/// <summary>
	/// VAntiAddictionLimitType
	/// </summary>
	public enum VAntiAddictionLimitType
	{
		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// TeenagerOnlineTimeLimit
		/// </summary>
		TeenagerOnlineTimeLimit = 1,

		/// <summary>
		/// TeenagerInLimitDuration
		/// </summary>
		TeenagerInLimitDuration = 2,

		/// <summary>
		/// GuestRecreate
		/// </summary>
		GuestRecreate = 3,

		/// <summary>
		/// GuestExperienceTimeLimit
		/// </summary>
		GuestExperienceTimeLimit = 4,

		/// <summary>
		/// PreReminder
		/// </summary>
		PreReminder = 5
	}
}
