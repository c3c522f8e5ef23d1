/*
 * Base analytics backend whose three logging methods have empty bodies, so a manager of this exact
 * type records nothing.
 */
using UnityEngine;

namespace RentaTro.Analytics
{
	public class AnalyticsManager : ExtensionManager {
		public enum EProgressionStatus { Start, Fail, Complete }

		public virtual void DoLog(string a, string b = "", int val = 0) {
		}

		public virtual void DoProgressionLog(EProgressionStatus status, int score = 0) {
		}

		public virtual void RegisterWindow(string name)
		{
		}
	}
}
