/*
 * Analytics backend that overrides Initialize and DoLog with empty bodies and records nothing.
 */
namespace RentaTro.Analytics
{
	public class BlankAnalyticsManager : AnalyticsManager {
		public override void Initialize() {
		}
		
		public override void DoLog(string a, string b = "", int d = 0) {
		}
	}
}
