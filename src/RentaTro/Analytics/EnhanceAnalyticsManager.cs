/*
 * Analytics backend with no members of its own, so it inherits AnalyticsManager's empty logging.
 */
using UnityEngine;

namespace RentaTro.Analytics
{
	public class EnhanceAnalyticsManager : AnalyticsManager {
		
	}
}
